/*
 * Six worksheet functions for bond prices and yields: PRICE, YIELD and the odd-first-period and
 * odd-last-period variants, each a subclass of PriceBaseFunctionExpression. Each
 * EvaluateAsMultiCellsCore reads its arguments by position from startIndex and sets basis to 0
 * when the last argument is left out. It then checks dates and ranges, and on failure it sets
 * context.Error instead of writing result. Coupon-period fractions come from the context's Coup*
 * helpers or from the base class's ProcessFirstCouponPeriod and ProcessLastCouponPeriod. The price
 * formulas are in the public static Calculate methods, which the CalculatePrice overrides route
 * to. Some paths hand their inputs to the base class's Evaluate using the same ten-argument
 * layout.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// ODDLYIELD: the annual yield of a bond whose last coupon period is odd, computed directly
	/// from the price pr by Calculate without going through Evaluate.
	/// </summary>
	internal sealed class ODDLYIELDFunctionExpression : PriceBaseFunctionExpression
	{
		public ODDLYIELDFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		/// <summary>
		/// This override and the two after it answer false for every argument index. Every class in
		/// this file overrides these three the same way.
		/// </summary>
		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			// Dates and frequency are converted to integers through CastToInt, while rate, pr and
			// redemption stay as doubles.
			int settlement = context.CastToInt(context.GetValue(startIndex + 0).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			int lastinterest = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			double pr = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
			int frequency = context.CastToInt(context.GetValue(startIndex + 6).GetOneCellAvailableNumberExceptLogical(context));
			// With seven arguments basis is absent and set to 0. The eighth argument is read only
			// when it is present.
			int basis = (ExpressionCount == 7) ? 0 : context.CastToInt(context.GetValue(startIndex + 7).GetOneCellAvailableNumberExceptLogical(context));

			bool GrapeCityDate1904 = context._date1904;
			bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			// An invalid serial for any of the three dates gives Value rather than Number, and the
			// range checks below are skipped.
			if (!CalcHelper.IsDateValid(lastinterest, GrapeCityDate1904, excelDateTimeCompatible) || !CalcHelper.IsDateValid(maturity, GrapeCityDate1904, excelDateTimeCompatible) || !CalcHelper.IsDateValid(settlement, GrapeCityDate1904, excelDateTimeCompatible))
			{
				context.Error = CalcError.Value;
			}
			else
			{
				double coupdaybs, coupdaysnc, coupnum;
				// The dates must be ordered lastinterest < settlement < maturity, frequency must
				// be 1, 2 or 4, and basis must be 0 to 4. ProcessLastCouponPeriod runs last
				// because && short-circuits, so its out values are used only when every earlier
				// test passed. Any failed test, including an error already in context, ends as
				// Number.
				if (context.Error == CalcError.Success &&
					 lastinterest < settlement && settlement < maturity && rate >= 0 &&
					 pr > 0 && redemption > 0 && (frequency >= 1 && frequency <= 4 && frequency != 3) &&
					 (basis >= 0 && basis <= 4) &&
					 ProcessLastCouponPeriod(context, settlement, maturity, lastinterest, frequency, basis, out coupdaybs, out coupdaysnc, out coupnum))
				{
					// The price pr goes into Calculate's yld parameter, and the third out of
					// ProcessLastCouponPeriod goes into coupdaysncLastPeriod.
					result.SetValue(context, Calculate(rate, pr, redemption, frequency, coupdaybs, coupdaysnc, coupnum));
				}
				else
				{
					context.Error = CalcError.Number;
				}
			}
		}

		/// <summary>
		/// Maps the shared ten-argument signature onto Calculate, dropping coupnum and both
		/// totalCoupons counts.
		/// </summary>
		protected override double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			return Calculate(rate, yld, redemption, frequency, coupdaybs, coupdaysnc, coupdaysncLastPeriod);
		}

		#endregion

		/// <summary>
		/// dvdAmt is the coupon per period on a face of 100, and basePrice is the second argument
		/// plus the accrued coupon. The result is the gain to redemption over basePrice, annualized
		/// by frequency / coupdaysnc. Example: rate 0.08 and frequency 2 give dvdAmt 4. A second
		/// argument of 98 and coupdaybs 0.5 give basePrice 100. Redemption 100 and
		/// coupdaysncLastPeriod 1 give (104 - 100) / 100 = 0.04, and times 2 / 0.5 that is 0.16.
		/// </summary>
		public static double Calculate(double rate, double yld, double redemption, int frequency, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod)
        {
            // With rate and yld both zero, basePrice would be zero and the division would have no
            // finite value. The small rate gives basePrice a nonzero term whenever coupdaybs is
            // nonzero.
            if (rate == 0 && yld == 0) rate = 0.00001;
            double dvdAmt = 100 * rate / frequency;
            double basePrice = yld + coupdaybs * dvdAmt;
            return ((redemption + coupdaysncLastPeriod * dvdAmt - basePrice) / basePrice) * (frequency / coupdaysnc);
        }
	}

	/// <summary>
	/// PRICE: the price per 100 face value of a bond paying periodic coupons, given settlement,
	/// maturity, rate, yield, redemption, frequency and an optional basis.
	/// </summary>
	internal sealed class PRICEFunctionExpression : PriceBaseFunctionExpression
	{
		public PRICEFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int settlement = context.CastToInt(context.GetValue(startIndex + 0).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			double yld = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			// Unlike the earlier arguments, frequency and basis are read with GetNumber(context,
			// true).
			int frequency = context.CastToInt(context.GetValue(startIndex + 5).GetNumber(context, true));
			int basis = (ExpressionCount == 6) ? 0 : context.CastToInt(context.GetValue(startIndex + 6).GetNumber(context, true));

			bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			// All checks sit in one condition. Any failing test, or a Couppcd result of 0 or less,
			// falls through to the Number error at the end.
			if (CalcHelper.IsDateValid(settlement, context._date1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(maturity, context._date1904, excelDateTimeCompatible) && settlement < maturity &&
				 rate >= 0 &&
				 redemption > 0 && (frequency >= 1 && frequency <= 4 && frequency != 3) &&
				 (basis >= 0 && basis <= 4))
			{
				int num = context.Couppcd(settlement, maturity, frequency);
				if (num > 0)
				{
					int num2 = (int)context.Coupnum(settlement, maturity, frequency, basis);
					double days = context.Coupdays(settlement, maturity, frequency, basis);
					// Dividing by Coupdays turns both day counts into fractions of one coupon
					// period. For example, 45 accrued days in a 180-day period give coupdaybs
					// 0.25.
					double coupdaybs = context.Coupdaybs(settlement, maturity, frequency, basis) / days;
					double coupdaysnc = context.Coupdaysnc(settlement, maturity, frequency, basis) / days;
					result.SetValue(context, Calculate(rate, yld, redemption, frequency, num2, coupdaybs, coupdaysnc));
					return;
				}
			}
			context.Error = CalcError.Number;
		}

		protected override double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			return Calculate(rate, yld, redemption, frequency, coupnum, coupdaybs, coupdaysnc);
		}

		#endregion

        /// <summary>
        /// Discounts each remaining coupon and the redemption at the per-period yield pow. The
        /// exponents are offset by coupdaysnc, so the first cash flow is a fraction of a period
        /// away. Accrued interest, 100 * num * coupdaybs, is then subtracted.
        /// </summary>
        public static double Calculate(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc)
		{
			double num = rate / frequency;
			double pow = yld / frequency;
            double actualValue;
			if (coupnum > 1)
			{
				double num2 = 0;
				// For coupnum 3, the coupons are discounted at exponents coupdaysnc, 1 +
				// coupdaysnc and 2 + coupdaysnc, and the redemption at the last of these.
				for (int i = 0; i < coupnum; i++)
				{
					num2 += 100 * num / MathOptimizer.Pow(1 + pow, i + coupdaysnc);
				}
                actualValue = num2 + redemption / MathOptimizer.Pow(1 + pow, (coupnum - 1 + coupdaysnc)) - 100 * num * coupdaybs;
            }
            else
            {
                // With one coupon or fewer left, simple-interest discounting over coupdaysnc
                // replaces the power series. Example: rate 0.06, frequency 2, redemption 100, yld
                // 0.04, coupdaysnc 0.5 and coupdaybs 0.5 give 103 / 1.01 - 1.5 ≈ 100.48.
                actualValue =  ((redemption + 100 * rate / frequency) / (1 + coupdaysnc * yld / frequency) - coupdaybs * 100 * rate / frequency);
			}
			return actualValue;
		}

	}

	/// <summary>
	/// YIELD: the annual yield from price pr. It uses a closed form when Coupnum gives fewer than
	/// one coupon, and the base class's Evaluate otherwise.
	/// </summary>
	internal sealed class YIELDFunctionExpression : PriceBaseFunctionExpression
	{
		public YIELDFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int settlement = context.CastToInt(context.GetValue(startIndex + 0).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context);
			double pr = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			int frequency = context.CastToInt(context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context));
			int basis = (ExpressionCount == 6) ? 0 : context.CastToInt(context.GetValue(startIndex + 6).GetOneCellAvailableNumberExceptLogical(context));

			bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			// Unlike PRICE, frequency is checked by listing 1, 2 and 4, and pr must be positive.
			// Any failure falls through to Number.
			if (CalcHelper.IsDateValid(settlement, context._date1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(maturity, context._date1904, excelDateTimeCompatible) && settlement < maturity &&
				 rate >= 0 &&
				 pr > 0 && redemption > 0 &&
				 ((frequency == 1 || frequency == 2 || frequency == 4) && (basis >= 0 && basis <= 4)))
			{
				int num = context.Couppcd(settlement, maturity, frequency);
				if (num > 0)
				{
					int num2 = (int)context.Coupnum(settlement, maturity, frequency, basis);
					double days = context.Coupdays(settlement, maturity, frequency, basis);
					double coupdaybs = context.Coupdaybs(settlement, maturity, frequency, basis) / days;
					double coupdaysnc = context.Coupdaysnc(settlement, maturity, frequency, basis) / days;
					double actualValue;
					// With Coupnum below 1 the yield has a closed form. Price and redemption are
					// scaled by 0.01 so they are in the same units as the per-period rate p.
					if (num2 < 1)
					{
						double p = rate / frequency;
						pr = pr * 0.01 + coupdaybs * p;
						actualValue = ((redemption * 0.01 + p - pr) / pr) * (frequency / coupdaysnc);
					}
					else
					{
						// pr is passed in the second position, with zeros for the three odd-period
						// arguments. This class's CalculatePrice routes to PRICE's formula, so its
						// price model matches PRICE.
						actualValue = Evaluate(rate, pr, redemption, frequency, num2, coupdaybs, coupdaysnc, 0, 0, 0);
					}
					result.SetValue(context, actualValue);
					return;
				}
			}
			context.Error = CalcError.Number;
		}

		protected override double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			return PRICEFunctionExpression.Calculate(rate, yld, redemption, frequency, coupnum, coupdaybs, coupdaysnc);
		}

		#endregion
	}

	/// <summary>
	/// ODDLPRICE: the price of a bond whose last period is odd. It has no separate date-validity
	/// branch, so every failure ends as Number.
	/// </summary>
	internal sealed class ODDLPRICEFunctionExpression : PriceBaseFunctionExpression
	{
		public ODDLPRICEFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int settlement = context.CastToInt(context.GetValue(startIndex + 0).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			int lastinterest = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context);
			double yld = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
			int frequency = context.CastToInt(context.GetValue(startIndex + 6).GetOneCellAvailableNumberExceptLogical(context));
			int basis = (ExpressionCount == 7) ? 0 : context.CastToInt(context.GetValue(startIndex + 7).GetOneCellAvailableNumberExceptLogical(context));

			double coupdaybs, coupdaysnc, coupdaysncLastPeriod;
			// An earlier context error, a negative rate or yld, a basis outside 0 to 4, or dates
			// not ordered lastinterest < settlement < maturity each stop evaluation before
			// ProcessLastCouponPeriod runs.
			if (context.Error == CalcError.Success &&
				 rate >= 0 && yld >= 0 &&
				 (basis >= 0 && basis <= 4) &&
				 maturity > settlement && settlement > lastinterest &&
				 ProcessLastCouponPeriod(context, settlement, maturity, lastinterest, frequency, basis, out coupdaybs, out coupdaysnc, out coupdaysncLastPeriod))
			{
				// Evaluate gets 0 for coupnum and both totalCoupons counts. This class's
				// CalculatePrice ignores them and applies ODDLYIELD's formula.
				result.SetValue(context, Evaluate(rate, yld, redemption, frequency, 0, coupdaybs, coupdaysnc, coupdaysncLastPeriod, 0, 0));
			}
			else
			{
				context.Error = CalcError.Number;
			}
		}

		protected override double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			return ODDLYIELDFunctionExpression.Calculate(rate, yld, redemption, frequency, coupdaybs, coupdaysnc, coupdaysncLastPeriod);
		}

		#endregion
	}

	/// <summary>
	/// ODDFYIELD: the yield of a bond whose first period is odd, found by passing price pr to the
	/// base class's Evaluate.
	/// </summary>
	internal sealed class ODDFYIELDFunctionExpression : PriceBaseFunctionExpression
	{
		public ODDFYIELDFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int settlement = context.CastToInt(context.GetValue(startIndex + 0).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			int issue = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
			int firstCoupon = context.CastToInt(context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			double pr = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 6).GetOneCellAvailableNumberExceptLogical(context);
			int frequency = context.CastToInt(context.GetValue(startIndex + 7).GetOneCellAvailableNumberExceptLogical(context));
			int basis = (ExpressionCount == 8) ? 0 : context.CastToInt(context.GetValue(startIndex + 8).GetOneCellAvailableNumberExceptLogical(context));

			bool GrapeCityDate1904 = context._date1904;
			bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			// Date validity is part of this one condition, so invalid dates give Number here,
			// whereas ODDFPRICE reports them as Value. The dates must be ordered issue <
			// settlement < firstCoupon < maturity.
			if (CalcHelper.IsDateValid(settlement, GrapeCityDate1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(maturity, GrapeCityDate1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(issue, GrapeCityDate1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(firstCoupon, GrapeCityDate1904, excelDateTimeCompatible) &&
				 issue < settlement && settlement < firstCoupon && firstCoupon < maturity &&
				 rate >= 0 &&
				 pr > 0 && redemption > 0 && frequency >= 1 && frequency <= 4 && frequency != 3 &&
				 (basis >= 0 && basis <= 4))
			{
				int coupnum;
				double coupdaybs;
				double coupdaysnc;
				double days;
				int totalCouponsFirstPeriod;
				int totalCouponsLastPeriod;
				// ProcessFirstCouponPeriod fills the six outs, and a false return ends as Number
				// without using them. Its fifth out, days, goes into the coupdaysncLastPeriod slot
				// of Evaluate and CalculatePrice.
				if (ProcessFirstCouponPeriod(context, settlement, maturity, issue, firstCoupon, frequency, basis, out coupnum, out coupdaybs, out coupdaysnc, out days, out totalCouponsFirstPeriod, out totalCouponsLastPeriod))
				{
					result.SetValue(context, Evaluate(rate, pr, redemption, frequency, coupnum, coupdaybs, coupdaysnc, days, totalCouponsFirstPeriod, totalCouponsLastPeriod));
					return;
				}
			}
			context.Error = CalcError.Number;
		}

		/// <summary>
		/// Routes all ten arguments to ODDFPRICE's formula, so both odd-first functions share one
		/// price model.
		/// </summary>
		protected override double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			return ODDFPRICEFunctionExpression.Calculate(rate, yld, redemption, frequency, coupnum, coupdaybs, coupdaysnc, coupdaysncLastPeriod, totalCouponsFirstPeriod, totalCouponsLastPeriod);
		}

		#endregion
	}

	/// <summary>
	/// ODDFPRICE: the price of a bond whose first period is odd, computed directly by Calculate.
	/// </summary>
	internal sealed class ODDFPRICEFunctionExpression : PriceBaseFunctionExpression
	{
		public ODDFPRICEFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		#region implementation

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			int settlement = context.CastToInt(context.GetValue(startIndex + 0).GetOneCellAvailableNumberExceptLogical(context));
			int maturity = context.CastToInt(context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context));
			int issue = context.CastToInt(context.GetValue(startIndex + 2).GetOneCellAvailableNumberExceptLogical(context));
			int firstCoupon = context.CastToInt(context.GetValue(startIndex + 3).GetOneCellAvailableNumberExceptLogical(context));
			double rate = context.GetValue(startIndex + 4).GetOneCellAvailableNumberExceptLogical(context);
			double yld = context.GetValue(startIndex + 5).GetOneCellAvailableNumberExceptLogical(context);
			double redemption = context.GetValue(startIndex + 6).GetOneCellAvailableNumberExceptLogical(context);
			int frequency = context.CastToInt(context.GetValue(startIndex + 7).GetOneCellAvailableNumberExceptLogical(context));
			int basis = (ExpressionCount == 8) ? 0 : context.CastToInt(context.GetValue(startIndex + 8).GetOneCellAvailableNumberExceptLogical(context));

			bool GrapeCityDate1904 = context._date1904;
			bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
			// An invalid serial for any of the four dates gives Value. Failures in the ordering or
			// range tests below give Number.
			if (!CalcHelper.IsDateValid(settlement, GrapeCityDate1904, excelDateTimeCompatible) || !CalcHelper.IsDateValid(maturity, GrapeCityDate1904, excelDateTimeCompatible) || !CalcHelper.IsDateValid(issue, GrapeCityDate1904, excelDateTimeCompatible) || !CalcHelper.IsDateValid(firstCoupon, GrapeCityDate1904, excelDateTimeCompatible))
			{
				context.Error = CalcError.Value;
			}
			else
			{
				if (issue < settlement && settlement < firstCoupon && firstCoupon < maturity &&
					 rate >= 0 &&
					 redemption > 0 && frequency >= 1 && frequency <= 4 && frequency != 3 &&
					 (basis >= 0 && basis <= 4))
				{
					int coupnum;
					double coupdaybs;
					double coupdaysnc;
					double coupdaysncLastPeriod;
					int totalCouponsFirstPeriod;
					int totalCouponsLastPeriod;
					// The fifth out of ProcessFirstCouponPeriod fills coupdaysncLastPeriod, which
					// Calculate uses to scale one extra discounted coupon.
					if (ProcessFirstCouponPeriod(context, settlement, maturity, issue, firstCoupon, frequency, basis, out coupnum, out coupdaybs, out coupdaysnc, out coupdaysncLastPeriod, out totalCouponsFirstPeriod, out totalCouponsLastPeriod))
					{
						result.SetValue(context, Calculate(rate, yld, redemption, frequency, coupnum, coupdaybs, coupdaysnc, coupdaysncLastPeriod, totalCouponsFirstPeriod, totalCouponsLastPeriod));
						return;
					}
				}
				context.Error = CalcError.Number;
			}
		}

		protected override double CalculatePrice(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			return Calculate(rate, yld, redemption, frequency, coupnum, coupdaybs, coupdaysnc, coupdaysncLastPeriod, totalCouponsFirstPeriod, totalCouponsLastPeriod);
		}

		#endregion

        /// <summary>
        /// Sums the coupons after the first period and the redemption, plus one extra coupon scaled
        /// by coupdaysncLastPeriod and discounted over coupdaysnc. It then subtracts accrued
        /// interest, 100 * actualRate * coupdaybs. Both branches have this shape and differ only in
        /// their exponents.
        /// </summary>
        public static double Calculate(double rate, double yld, double redemption, int frequency, int coupnum, double coupdaybs, double coupdaysnc, double coupdaysncLastPeriod, int totalCouponsFirstPeriod, int totalCouponsLastPeriod)
		{
			double ret;
			double value = 0;
			double actualRate = rate / frequency;
			double actualYield = yld / frequency;
			// When totalCouponsLastPeriod is 1, exponents count from coupdaysnc; otherwise each is
			// shifted by totalCouponsFirstPeriod. Example: coupnum 2 and coupdaysnc 0.4 give
			// coupon exponents 1.4 and 2.4 and a redemption exponent of 2.4. With
			// totalCouponsFirstPeriod 3, the second branch gives 4.4, 5.4 and 5.4 instead.
			if (totalCouponsLastPeriod == 1)
			{
				for (int i = 1; i <= coupnum; i++)
				{
					value += 100 * actualRate / MathOptimizer.Pow(1 + actualYield, i + coupdaysnc);
				}

				ret = value + (redemption / MathOptimizer.Pow(1 + actualYield, coupnum + coupdaysnc) + 100 * (actualRate) * coupdaysncLastPeriod / MathOptimizer.Pow(1 + actualYield, coupdaysnc) - 100 * actualRate * coupdaybs);
			}
			else
			{
				for (int i = 1; i <= coupnum; i++)
				{
					value += 100 * actualRate / MathOptimizer.Pow(1 + actualYield, (i + totalCouponsFirstPeriod + coupdaysnc));
				}

				ret = value + (redemption / MathOptimizer.Pow(1 + actualYield, (coupnum + totalCouponsFirstPeriod + coupdaysnc)) + 100 * actualRate * coupdaysncLastPeriod / MathOptimizer.Pow(1 + actualYield, (totalCouponsFirstPeriod + coupdaysnc)) - 100 * actualRate * coupdaybs);
			}
			return ret;
		}
	}
}
