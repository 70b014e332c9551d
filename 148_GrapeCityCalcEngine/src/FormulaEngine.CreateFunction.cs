/*
 * Maps a parsed function call, identified by its builtin id, to the expression object that will
 * evaluate it. The single method takes the Function descriptor and the already-built argument
 * expressions and switches on the descriptor's id. Most branches build a new function-specific
 * expression from the descriptor and the argument array. Seven argument-free functions instead
 * return one shared static Instance unless the caller asks for a private copy. Several ids reach
 * the same class through stacked case labels. Ids with no case go to a default branch that picks
 * between a custom and an unknown function expression.
 */
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    public partial class FormulaEngine
    {
        /// <summary>
        /// Returns the evaluator for one call site. The method never inspects args: its length, its
        /// null entries and its order reach each constructor exactly as the caller built them. When
        /// preventSharing is false, the argument-free functions PI, TRUE, FALSE, TODAY, NOW, RAND
        /// and NA return a static Instance. When it is true, each call gets an object that no other
        /// call has received. Because the method is virtual, a derived engine can override it to
        /// add ids or replace the mapping for existing ones.
        /// </summary>
        internal virtual FunctionExpression CreateFunction(Function function, Expression[] args, bool preventSharing = false)
        {

            // Each BuiltinFunction value may appear on at most one case label, which the compiler
            // enforces, so every id leads to exactly one branch and the order of cases does not
            // change the result. A new builtin needs its own case here. Without one, it falls to
            // the default branch and becomes an unknown or custom expression rather than its own
            // evaluator.
            switch (function._functionId)
            {
                // SINGLE is the one branch that builds its expression from args alone. The
                // Function descriptor is not passed on, so nothing from it reaches that object
                // through this call.
                case BuiltinFunction.SINGLE:
                    return new SingleFunctionExpression(args);
                // INDIRECT gets the descriptor along with the arguments, following the standard
                // two-argument shape that nearly every branch below uses.
                case BuiltinFunction.INDIRECT:
                    return new IndirectFunctionExpression(function, args);
                // PI takes no arguments, so args is ignored on both paths. With preventSharing
                // false, every formula that calls PI receives the same Instance object. With it
                // true, a fresh object is built each time.
                case BuiltinFunction.PI:
                    if (preventSharing == false)
                    {
                        return PiFunctionExpression.Instance;
                    }
                    else
                    {
                        // The private copy is built from the class's own static PiFunction
                        // descriptor, not from the function parameter. The parameter therefore has
                        // no influence on what PI returns on either path.
                        return new PiFunctionExpression(PiFunctionExpression.PiFunction);
                    }
                case BuiltinFunction.REPT:
                    return new ReptFunctionExpression(function, args);
                // The stacked labels mean MID and MIDB both run the same return. The only thing
                // that tells them apart afterwards is the Function descriptor, which carries the
                // id that actually matched.
                case BuiltinFunction.MID:
                case BuiltinFunction.MIDB:
                    return new MidFunctionExpression(function, args);
                // LEN and LENB share one class in the same way as MID and MIDB above. Whatever
                // difference they have can only come from the descriptor passed in.
                case BuiltinFunction.LEN:
                case BuiltinFunction.LENB:
                    return new LenFunctionExpression(function, args);
                case BuiltinFunction.VALUE:
                    return new ValueFunctionExpression(function, args);
                // TRUE follows the PI pattern. Without preventSharing it returns the shared
                // Instance. With it, it returns a new object built from
                // TrueFunctionExpression.TrueFunction rather than from the incoming descriptor.
                // Args is unused on both paths.
                case BuiltinFunction.TRUE:
                    if (preventSharing == false)
                    {
                        return TrueFunctionExpression.Instance;
                    }
                    else
                    {
                        return new TrueFunctionExpression(TrueFunctionExpression.TrueFunction);
                    }
                // FALSE mirrors TRUE. The shared path and the private path differ only in whether
                // the returned object is the static Instance, and the incoming function and args
                // are not used.
                case BuiltinFunction.FALSE:
                    if (preventSharing == false)
                    {
                        return FalseFunctionExpression.Instance;
                    }
                    else
                    {
                        return new FalseFunctionExpression(FalseFunctionExpression.FalseFunction);
                    }
                case BuiltinFunction.AND:
                    return new AndFunctionExpression(function, args);
                case BuiltinFunction.NOT:
                    return new NotFunctionExpression(function, args);
                case BuiltinFunction.MOD:
                    return new ModFunctionExpression(function, args);
                // IF, IFS and SWITCH each have a separate class even though all three choose among
                // their arguments. The full args array is handed over unevaluated, as expression
                // objects, and each class decides for itself how to use it.
                case BuiltinFunction.IF:
                    return new IfFunctionExpression(function, args);
                case BuiltinFunction.IFS:
                    return new IfsFunctionExpression(function, args);
                case BuiltinFunction.SWITCH:
                    return new SwitchFunctionExpression(function, args);
                case BuiltinFunction.ISNA:
                    return new IsNAFunctionExpression(function, args);
                case BuiltinFunction.ISERROR:
                    return new IsErrorFunctionExpression(function, args);
                // ROW and COLUMN have classes distinct from ROWS and COLUMNS further down. A
                // change to one of these classes does not carry over to its plural counterpart.
                case BuiltinFunction.ROW:
                    return new RowFunctionExpression(function, args);
                case BuiltinFunction.COLUMN:
                    return new ColumnFunctionExpression(function, args);
                case BuiltinFunction.POWER:
                    return new PowerFunctionExpression(function, args);
                case BuiltinFunction.RADIANS:
                    return new RadiansFunctionExpression(function, args);
                case BuiltinFunction.DEGREES:
                    return new DegreesFunctionExpression(function, args);
                case BuiltinFunction.ISPMT:
                    return new IspmtFunctionExpression(function, args);
                case BuiltinFunction.DATEDIF:
                    return new DateDifFunctionExpression(function, args);
                case BuiltinFunction.ADDRESS:
                    return new AddressFunctionExpression(function, args);
                case BuiltinFunction.DAYS360:
                    return new Days360FunctionExpression(function, args);
                // TODAY uses the shared-instance pattern. Every formula built without
                // preventSharing holds the identical TodayFunctionExpression.Instance object. A
                // caller that needs a separate object per call site must pass preventSharing as
                // true.
                case BuiltinFunction.TODAY:
                    if (preventSharing == false)
                    {
                        return TodayFunctionExpression.Instance;
                    }
                    else
                    {
                        return new TodayFunctionExpression(TodayFunctionExpression.TodayFunction);
                    }
                // NOW behaves like TODAY. The private copy is built from
                // NowFunctionExpression.NowFunction, and both the function parameter and args are
                // ignored.
                case BuiltinFunction.NOW:
                    if (preventSharing == false)
                    {
                        return NowFunctionExpression.Instance;
                    }
                    else
                    {
                        return new NowFunctionExpression(NowFunctionExpression.NowFunction);
                    }
                case BuiltinFunction.VDB:
                    return new VdbFunctionExpression(function, args);
                case BuiltinFunction.SECOND:
                    return new SecondFunctionExpression(function, args);
                case BuiltinFunction.AREAS:
                    return new AreasFunctionExpression(function, args);
                // ROWS and COLUMNS, like AREAS just above, get the argument expressions
                // themselves, so they can inspect a range argument as an expression object rather
                // than only as a computed value.
                case BuiltinFunction.ROWS:
                    return new RowsFunctionExpression(function, args);
                case BuiltinFunction.COLUMNS:
                    return new ColumnsFunctionExpression(function, args);
                case BuiltinFunction.OFFSET:
                    return new OffsetFunctionExpression(function, args);
                // SEARCH and SEARCHB share a class, so a behaviour change for one is a change for
                // both unless the class branches on the descriptor's id.
                case BuiltinFunction.SEARCH:
                case BuiltinFunction.SEARCHB:
                    return new SearchFunctionExpression(function, args);
                case BuiltinFunction.TRANSPOSE:
                    return new TransposeFunctionExpression(function, args);
                case BuiltinFunction.TYPE:
                    return new TypeFunctionExpression(function, args);
                case BuiltinFunction.ATAN2:
                    return new Atan2FunctionExpression(function, args);
                case BuiltinFunction.SQRT:
                    return new SqrtFunctionExpression(function, args);
                case BuiltinFunction.EXP:
                    return new ExpFunctionExpression(function, args);
                case BuiltinFunction.LN:
                    return new LnFunctionExpression(function, args);
                case BuiltinFunction.LOG10:
                    return new Log10FunctionExpression(function, args);
                case BuiltinFunction.ABS:
                    return new AbsFunctionExpression(function, args);
                case BuiltinFunction.INT:
                    return new IntFunctionExpression(function, args);
                case BuiltinFunction.SIGN:
                    return new SignFunctionExpression(function, args);
                case BuiltinFunction.ROUND:
                    return new RoundFunctionExpression(function, args);
                case BuiltinFunction.ROUNDUP:
                    return new RoundUpFunctionExpression(function, args);
                case BuiltinFunction.ROUNDDOWN:
                    return new RoundDownFunctionExpression(function, args);
                // RAND is the fifth shared-instance function. All formulas built with
                // preventSharing false hold the same object, and the private path builds from
                // RandFunctionExpression.RandFunction. RANDBETWEEN, which takes arguments, always
                // gets a new object.
                case BuiltinFunction.RAND:
                    if (preventSharing == false)
                    {
                        return RandFunctionExpression.Instance;
                    }
                    else
                    {
                        return new RandFunctionExpression(RandFunctionExpression.RandFunction);
                    }
                case BuiltinFunction.RANDBETWEEN:
                    return new RandBetweenFunctionExpression(function, args);
                case BuiltinFunction.DATE:
                    return new DateFunctionExpression(function, args);
                case BuiltinFunction.TIME:
                    return new TimeFunctionExpression(function, args);
                case BuiltinFunction.DAY:
                    return new DayFunctionExpression(function, args);
                case BuiltinFunction.MONTH:
                    return new MonthFunctionExpression(function, args);
                case BuiltinFunction.YEAR:
                    return new YearFunctionExpression(function, args);
                case BuiltinFunction.WEEKDAY:
                    return new WeekdayFunctionExpression(function, args);
                case BuiltinFunction.HOUR:
                    return new HourFunctionExpression(function, args);
                case BuiltinFunction.MINUTE:
                    return new MinuteFunctionExpression(function, args);
                // Four ids reach one class. For example, a call whose descriptor id is WORKDAY and
                // one whose id is NETWORKDAYS_INTL both construct
                // NetWorkdaysIntlFunctionExpression. The descriptor passed in is the only value
                // here that records which of the four was written.
                case BuiltinFunction.WORKDAY:
                case BuiltinFunction.NETWORKDAYS:
                case BuiltinFunction.NETWORKDAYS_INTL:
                case BuiltinFunction.WORKDAY_INTL:
                    return new NetWorkdaysIntlFunctionExpression(function, args);
                case BuiltinFunction.FIXED:
                    return new FixedFunctionExpression(function, args);
                case BuiltinFunction.SIN:
                    return new SinFunctionExpression(function, args);
                case BuiltinFunction.COS:
                    return new CosFunctionExpression(function, args);
                case BuiltinFunction.TAN:
                    return new TanFunctionExpression(function, args);
                case BuiltinFunction.ATAN:
                    return new AtanFunctionExpression(function, args);
                // NA is the last shared-instance case. It returns the static Instance unless
                // preventSharing is true, and in that case it builds from
                // NAFunctionExpression.NAFunction. Args is never used.
                case BuiltinFunction.NA:
                    if (preventSharing == false)
                    {
                        return NAFunctionExpression.Instance;
                    }
                    else
                    {
                        return new NAFunctionExpression(NAFunctionExpression.NAFunction);
                    }
                case BuiltinFunction.LOWER:
                    return new LowerFunctionExpression(function, args);
                case BuiltinFunction.UPPER:
                    return new UpperFunctionExpression(function, args);
                case BuiltinFunction.PROPER:
                    return new ProperFunctionExpression(function, args);
                // LEFT/LEFTB, and RIGHT/RIGHTB below, are byte and character variant pairs that
                // each collapse onto a single class through stacked labels.
                case BuiltinFunction.LEFT:
                case BuiltinFunction.LEFTB:
                    return new LeftFunctionExpression(function, args);
                case BuiltinFunction.RIGHT:
                case BuiltinFunction.RIGHTB:
                    return new RightFunctionExpression(function, args);
                case BuiltinFunction.EXACT:
                    return new ExactFunctionExpression(function, args);
                case BuiltinFunction.TRIM:
                    return new TrimFunctionExpression(function, args);
                // REPLACE and REPLACEB share a class, and so do FIND and FINDB below. In each pair
                // the two ids are told apart only through the descriptor.
                case BuiltinFunction.REPLACE:
                case BuiltinFunction.REPLACEB:
                    return new ReplaceFunctionExpression(function, args);
                case BuiltinFunction.SUBSTITUTE:
                    return new SubstituteFunctionExpression(function, args);
                case BuiltinFunction.CODE:
                    return new CodeFunctionExpression(function, args);
                case BuiltinFunction.FIND:
                case BuiltinFunction.FINDB:
                    return new FindFunctionExpression(function, args);
                case BuiltinFunction.ISERR:
                    return new IsErrFunctionExpression(function, args);
                case BuiltinFunction.ISTEXT:
                    return new IsTextFunctionExpression(function, args);
                case BuiltinFunction.ISNUMBER:
                    return new IsNumberFunctionExpression(function, args);
                case BuiltinFunction.ISBLANK:
                    return new IsBlankFunctionExpression(function, args);
                // T and N are single-letter function names. Each has its own class, which receives
                // the descriptor and the arguments like the others.
                case BuiltinFunction.T:
                    return new TFunctionExpression(function, args);
                case BuiltinFunction.N:
                    return new NFunctionExpression(function, args);
                case BuiltinFunction.DATEVALUE:
                    return new DateValueFunctionExpression(function, args);
                case BuiltinFunction.TIMEVALUE:
                    return new TimeValueFunctionExpression(function, args);
                case BuiltinFunction.SLN:
                    return new SlnFunctionExpression(function, args);
                case BuiltinFunction.SYD:
                    return new SydFunctionExpression(function, args);
                case BuiltinFunction.DDB:
                    return new DdbFunctionExpression(function, args);
                case BuiltinFunction.CLEAN:
                    return new CleanFunctionExpression(function, args);
                case BuiltinFunction.IPMT:
                    return new IpmtFunctionExpression(function, args);
                case BuiltinFunction.SINH:
                    return new SinhFunctionExpression(function, args);
                case BuiltinFunction.COSH:
                    return new CoshFunctionExpression(function, args);
                case BuiltinFunction.TANH:
                    return new TanhFunctionExpression(function, args);
                case BuiltinFunction.ASINH:
                    return new ASinhFunctionExpression(function, args);
                case BuiltinFunction.ACOSH:
                    return new ACoshFunctionExpression(function, args);
                case BuiltinFunction.ATANH:
                    return new ATanhFunctionExpression(function, args);
                // NORMSDIST and NORM_S_DIST map to two different classes. The next two groups,
                // NORMINV with NORM_INV and NORMSINV with NORM_S_INV, each share one class.
                // Editing a shared class changes both of its ids.
                case BuiltinFunction.NORMSDIST:
                    return new NormsDistFunctionExpression(function, args);
                case BuiltinFunction.NORM_S_DIST:
                    return new Norm_S_DistFunctionExpression(function, args);
                case BuiltinFunction.NORMINV:
                case BuiltinFunction.NORM_INV:
                    return new NormInvFunctionExpression(function, args);
                case BuiltinFunction.NORMSINV:
                case BuiltinFunction.NORM_S_INV:
                    return new NormsInvFunctionExpression(function, args);
                case BuiltinFunction.STANDARDIZE:
                    return new StandardizeFunctionExpression(function, args);
                case BuiltinFunction.ODD:
                    return new OddFunctionExpression(function, args);
                case BuiltinFunction.EVEN:
                    return new EvenFunctionExpression(function, args);
                case BuiltinFunction.PERMUT:
                    return new PermutFunctionExpression(function, args);
                // POISSON and POISSON_DIST share a class, as do WEIBULL and WEIBULL_DIST below.
                // TDIST and T_DIST_RT, by contrast, are separate classes.
                case BuiltinFunction.POISSON:
                case BuiltinFunction.POISSON_DIST:
                    return new PoissonFunctionExpression(function, args);
                case BuiltinFunction.TDIST:
                    return new TdistFunctionExpression(function, args);
                case BuiltinFunction.T_DIST_RT:
                    return new T_DIST_RTFunctionExpression(function, args);
                case BuiltinFunction.WEIBULL:
                case BuiltinFunction.WEIBULL_DIST:
                    return new WeibullFunctionExpression(function, args);
                case BuiltinFunction.ROMAN:
                    return new RomanFunctionExpression(function, args);
                // The lookup functions, LOOKUP, MATCH, HLOOKUP, VLOOKUP and INDEX, each get their
                // own class and receive the argument expressions unevaluated.
                case BuiltinFunction.LOOKUP:
                    return new LookupFunctionExpression(function, args);
                case BuiltinFunction.MATCH:
                    return new MatchFunctionExpression(function, args);
                case BuiltinFunction.HLOOKUP:
                    return new HLookupFunctionExpression(function, args);
                case BuiltinFunction.VLOOKUP:
                    return new VLookupFunctionExpression(function, args);
                case BuiltinFunction.INDEX:
                    return new IndexFunctionExpression(function, args);
                // The annuity functions FV, PV, NPER, PMT and RATE each map to a separate class.
                // PPMT and IPMT are handled elsewhere in the switch with their own classes.
                case BuiltinFunction.FV:
                    return new FvFunctionExpression(function, args);
                case BuiltinFunction.PV:
                    return new PvFunctionExpression(function, args);
                case BuiltinFunction.NPER:
                    return new NperFunctionExpression(function, args);
                case BuiltinFunction.PMT:
                    return new PmtFunctionExpression(function, args);
                case BuiltinFunction.RATE:
                    return new RateFunctionExpression(function, args);
                case BuiltinFunction.TEXT:
                    return new TextFunctionExpression(function, args);
                case BuiltinFunction.ASIN:
                    return new AsinFunctionExpression(function, args);
                case BuiltinFunction.ACOS:
                    return new AcosFunctionExpression(function, args);
                case BuiltinFunction.CHOOSE:
                    return new ChooseFunctionExpression(function, args);
                case BuiltinFunction.ISREF:
                    return new IsRefFunctionExpression(function, args);
                case BuiltinFunction.LOG:
                    return new LogFunctionExpression(function, args);
                case BuiltinFunction.CHAR:
                    return new CharFunctionExpression(function, args);
                case BuiltinFunction.PPMT:
                    return new PPMTFunctionExpression(function, args);
                case BuiltinFunction.FACT:
                    return new FactFunctionExpression(function, args);
                case BuiltinFunction.ISNONTEXT:
                    return new IsNonTextFunctionExpression(function, args);
                case BuiltinFunction.FISHER:
                    return new FisherFunctionExpression(function, args);
                case BuiltinFunction.FISHERINV:
                    return new FisherInvFunctionExpression(function, args);
                // The floor and ceiling family is split. FLOOR, FLOOR_PRECISE, FLOOR_MATH,
                // CEILING_MATH and CEILING each have a class, while CEILING_PRECISE and
                // ISO_CEILING share CeilingPreciseFunctionExpression.
                case BuiltinFunction.FLOOR:
                    return new FloorFunctionExpression(function, args);
                case BuiltinFunction.FLOOR_PRECISE:
                    return new FloorPreciseFunctionExpression(function, args);
                case BuiltinFunction.CEILING_PRECISE:
                case BuiltinFunction.ISO_CEILING:
                    return new CeilingPreciseFunctionExpression(function, args);
                case BuiltinFunction.FLOOR_MATH:
                    return new FloorMathFunctionExpression(function, args);
                case BuiltinFunction.CEILING_MATH:
                    return new CeilingMathFunctionExpression(function, args);
                // GAMMADIST with GAMMA_DIST, and GAMMAINV with GAMMA_INV, are label pairs that
                // share a class. GAMMALN sits between them with its own class.
                case BuiltinFunction.GAMMADIST:
                case BuiltinFunction.GAMMA_DIST:
                    return new GammaDistFunctionExpression(function, args);
                // NORMDIST constructs NormDistFunctionExpression, and so does the later NORM_DIST
                // case. Any edit to that class affects both ids.
                case BuiltinFunction.NORMDIST:
                    return new NormDistFunctionExpression(function, args);
                case BuiltinFunction.GAMMALN:
                    return new GammaLnFunctionExpression(function, args);
                case BuiltinFunction.GAMMAINV:
                case BuiltinFunction.GAMMA_INV:
                    return new GammaInvFunctionExpression(function, args);
                case BuiltinFunction.CEILING:
                    return new CeilingFunctionExpression(function, args);
                case BuiltinFunction.COMBIN:
                    return new CombinFunctionExpression(function, args);
                // Each of the next three label pairs, CHIDIST/CHISQ_DIST_RT, CHIINV/CHISQ_INV_RT
                // and CONFIDENCE/CONFIDENCE_NORM, shares one class. CHISQ_DIST and CHISQ_INV
                // further down have classes of their own.
                case BuiltinFunction.CHIDIST:
                case BuiltinFunction.CHISQ_DIST_RT:
                    return new ChidistFunctionExpression(function, args);
                case BuiltinFunction.CHIINV:
                case BuiltinFunction.CHISQ_INV_RT:
                    return new ChiinvFunctionExpression(function, args);
                case BuiltinFunction.CONFIDENCE:
                case BuiltinFunction.CONFIDENCE_NORM:
                    return new ConfidenceFunctionExpression(function, args);
                // CritbinomFunctionExpression is constructed here and again for BINOM_INV further
                // down. The two ids share behaviour through that class, not through stacked
                // labels.
                case BuiltinFunction.CRITBINOM:
                    return new CritbinomFunctionExpression(function, args);
                case BuiltinFunction.FDIST:
                    return new FdistFunctionExpression(function, args);
                case BuiltinFunction.FINV:
                    return new FinvFunctionExpression(function, args);
                case BuiltinFunction.HYPGEOMDIST:
                    return new HypGeomDistFunctionExpression(function, args);
                // The older and newer names in the HYPGEOM, LOGNORM and NEGBINOM families map to
                // different classes, except LOGINV and LOGNORM_INV, which share
                // LogInvFunctionExpression.
                case BuiltinFunction.HYPGEOM_DIST:
                    return new HYPGEOM_DISTFunctionExpression(function, args);
                case BuiltinFunction.LOGNORMDIST:
                    return new LogNormDistFunctionExpression(function, args);
                case BuiltinFunction.LOGNORM_DIST:
                    return new LogNorm_DistFunctionExpression(function, args);
                case BuiltinFunction.LOGINV:
                case BuiltinFunction.LOGNORM_INV:
                    return new LogInvFunctionExpression(function, args);
                case BuiltinFunction.NEGBINOMDIST:
                    return new NegBinomDistFunctionExpression(function, args);
                case BuiltinFunction.NEGBINOM_DIST:
                    return new NEGBINOM_DISTFunctionExpression(function, args);
                case BuiltinFunction.ERROR_TYPE:
                    return new ErrorTypeFunctionExpression(function, args);
                case BuiltinFunction.HYPERLINK:
                    return new HyperlinkFunctionExpression(function, args);
                case BuiltinFunction.TINV:
                    return new TinvFunctionExpression(function, args);
                case BuiltinFunction.CONCATENATE:
                    return new ConcatenateFunctionExpression(function, args);
                case BuiltinFunction.TRUNC:
                    return new TruncFunctionExpression(function, args);
                case BuiltinFunction.ISLOGICAL:
                    return new IsLogicalFunctionExpression(function, args);
                case BuiltinFunction.DB:
                    return new DBFunctionExpression(function, args);
                case BuiltinFunction.BETADIST:
                    return new BetaDistFunctionExpression(function, args);
                case BuiltinFunction.BETAINV:
                    return new BetaInvFunctionExpression(function, args);
                // BINOMDIST builds BINOM_DISTFunctionExpression, the same class used by the
                // BINOM_DIST case further down. The two ids are distinguished only by the
                // descriptor passed in.
                case BuiltinFunction.BINOMDIST:
                    return new BINOM_DISTFunctionExpression(function, args);
                // The reciprocal trigonometric functions ACOT through SECH each have a separate
                // class. A change to one does not reach the others.
                case BuiltinFunction.ACOT:
                    return new AcotFunctionExpression(function, args);
                case BuiltinFunction.ACOTH:
                    return new AcothFunctionExpression(function, args);
                case BuiltinFunction.COT:
                    return new CotFunctionExpression(function, args);
                case BuiltinFunction.COTH:
                    return new CothFunctionExpression(function, args);
                case BuiltinFunction.CSC:
                    return new CscFunctionExpression(function, args);
                case BuiltinFunction.CSCH:
                    return new CschFunctionExpression(function, args);
                case BuiltinFunction.SEC:
                    return new SecFunctionExpression(function, args);
                case BuiltinFunction.SECH:
                    return new SechFunctionExpression(function, args);
                case BuiltinFunction.ISODD:
                    return new IsOddFunctionExpression(function, args);
                case BuiltinFunction.ISEVEN:
                    return new IsEvenFunctionExpression(function, args);
                // BAHTTEXT, ASC and DBCS each take the usual descriptor and arguments. The last
                // two convert between text character widths, going by their standard spreadsheet
                // meanings.
                case BuiltinFunction.BAHTTEXT:
                    return new BahtTextFunctionExpression(function, args);
                case BuiltinFunction.ASC:
                    return new ASCFunctionExpression(function, args);
                case BuiltinFunction.DBCS:
                    return new DBCSFunctionExpression(function, args);
                case BuiltinFunction.T_DIST_2T:
                    return new T_Dist_2TFunctionExpression(function, args);
                // BESSELJ and BESSELI share BESSELIJFunctionExpression, while BESSELK and BESSELY
                // each have their own class.
                case BuiltinFunction.BESSELJ:
                case BuiltinFunction.BESSELI:
                    return new BESSELIJFunctionExpression(function, args);
                case BuiltinFunction.BESSELK:
                    return new BESSELKFunctionExpression(function, args);
                case BuiltinFunction.BESSELY:
                    return new BESSELYFunctionExpression(function, args);
                case BuiltinFunction.COMPLEX:
                    return new ComplexFunctionExpression(function, args);
                // The radix conversions use one class per direction, twelve in all across the
                // BIN2, DEC2, HEX2 and OCT2 groups. Changing one conversion leaves the others
                // untouched.
                case BuiltinFunction.BIN2DEC:
                    return new Bin2DecFunctionExpression(function, args);
                case BuiltinFunction.BIN2HEX:
                    return new Bin2HexFunctionExpression(function, args);
                case BuiltinFunction.BIN2OCT:
                    return new Bin2OctFunctionExpression(function, args);
                case BuiltinFunction.CONVERT:
                    return new ConvertFunctionExpression(function, args);
                case BuiltinFunction.DELTA:
                    return new DeltaFunctionExpression(function, args);
                case BuiltinFunction.GESTEP:
                    return new GestepFunctionExpression(function, args);
                // The IM functions operate on complex numbers. Every one listed has its own class,
                // including IMCSC, IMCOSH, IMTAN, IMSINH, IMCOT, IMCSCH, IMSEC and IMSECH, which
                // appear further down.
                case BuiltinFunction.IMABS:
                    return new ImAbsFunctionExpression(function, args);
                case BuiltinFunction.IMAGINARY:
                    return new ImaginaryFunctionExpression(function, args);
                case BuiltinFunction.IMARGUMENT:
                    return new ImArgumentFunctionExpression(function, args);
                case BuiltinFunction.IMCONJUGATE:
                    return new ImConjugateFunctionExpression(function, args);
                case BuiltinFunction.IMSIN:
                    return new ImSinFunctionExpression(function, args);
                case BuiltinFunction.IMCOS:
                    return new ImCosFunctionExpression(function, args);
                case BuiltinFunction.IMDIV:
                    return new ImDivFunctionExpression(function, args);
                case BuiltinFunction.IMEXP:
                    return new ImExpFunctionExpression(function, args);
                case BuiltinFunction.IMLN:
                    return new ImLnFunctionExpression(function, args);
                case BuiltinFunction.IMLOG10:
                    return new ImLog10FunctionExpression(function, args);
                case BuiltinFunction.IMLOG2:
                    return new ImLog2FunctionExpression(function, args);
                case BuiltinFunction.IMPOWER:
                    return new ImPowerFunctionExpression(function, args);
                case BuiltinFunction.IMREAL:
                    return new ImRealFunctionExpression(function, args);
                case BuiltinFunction.IMSQRT:
                    return new ImSQRTFunctionExpression(function, args);
                case BuiltinFunction.IMSUB:
                    return new ImSubFunctionExpression(function, args);
                case BuiltinFunction.DEC2BIN:
                    return new DEC2BINFunctionExpression(function, args);
                case BuiltinFunction.DEC2HEX:
                    return new DEC2HEXFunctionExpression(function, args);
                case BuiltinFunction.DEC2OCT:
                    return new DEC2OCTFunctionExpression(function, args);
                case BuiltinFunction.ERF:
                    return new ERFFunctionExpression(function, args);
                case BuiltinFunction.ERFC:
                    return new ERFCFunctionExpression(function, args);
                case BuiltinFunction.HEX2BIN:
                    return new HEX2BINFunctionExpression(function, args);
                case BuiltinFunction.HEX2DEC:
                    return new HEX2DECFunctionExpression(function, args);
                case BuiltinFunction.HEX2OCT:
                    return new HEX2OCTFunctionExpression(function, args);
                case BuiltinFunction.OCT2BIN:
                    return new OCT2BINFunctionExpression(function, args);
                case BuiltinFunction.OCT2DEC:
                    return new OCT2DECFunctionExpression(function, args);
                case BuiltinFunction.OCT2HEX:
                    return new OCT2HEXFunctionExpression(function, args);
                case BuiltinFunction.UNICODE:
                    return new UnicodeFunctionExpression(function, args);
                case BuiltinFunction.ARABIC:
                    return new ARABICFunctionExpression(function, args);
                case BuiltinFunction.UNICHAR:
                    return new UniCharFunctionExpression(function, args);
                case BuiltinFunction.PERMUTATIONA:
                    return new PermutationaFunctionExpression(function, args);
                case BuiltinFunction.PDURATION:
                    return new PDURATIONFunctionExpression(function, args);
                case BuiltinFunction.BASE:
                    return new BaseFunctionExpression(function, args);
                case BuiltinFunction.MUNIT:
                    return new MUNITFunctionExpression(function, args);
                case BuiltinFunction.IMCSC:
                    return new IMCSCFunctionExpression(function, args);
                case BuiltinFunction.GAUSS:
                    return new GAUSSFunctionExpression(function, args);
                case BuiltinFunction.ENCODEURL:
                    return new ENCODEURLFunctionExpression(function, args);
                case BuiltinFunction.PHI:
                    return new PHIFunctionExpression(function, args);
                case BuiltinFunction.COMBINA:
                    return new COMBINAFunctionExpression(function, args);
                case BuiltinFunction.RRI:
                    return new RRIFunctionExpression(function, args);
                case BuiltinFunction.IMCOSH:
                    return new ImCoshFunctionExpression(function, args);
                // The bitwise functions BITLSHIFT, BITOR, BITAND, BITXOR and BITRSHIFT each map to
                // a separate class, spread across this and the following cases.
                case BuiltinFunction.BITLSHIFT:
                    return new BitLShiftFunctionExpression(function, args);
                case BuiltinFunction.IMTAN:
                    return new ImTanFunctionExpression(function, args);
                case BuiltinFunction.IMSINH:
                    return new ImSinhFunctionExpression(function, args);
                case BuiltinFunction.BITOR:
                    return new BitOrFunctionExpression(function, args);
                case BuiltinFunction.BITAND:
                    return new BITANDFunctionExpression(function, args);
                case BuiltinFunction.BITXOR:
                    return new BITXORFunctionExpression(function, args);
                case BuiltinFunction.BITRSHIFT:
                    return new BITRSHIFTFunctionExpression(function, args);
                // IFNA has its own class, separate from IFERROR further down, and both receive
                // their arguments as unevaluated expressions.
                case BuiltinFunction.IFNA:
                    return new IFNAFunctionExpression(function, args);
                case BuiltinFunction.BINOM_DIST:
                    return new BINOM_DISTFunctionExpression(function, args);
                case BuiltinFunction.BINOM_INV:
                    return new CritbinomFunctionExpression(function, args);
                case BuiltinFunction.DAYS:
                    return new DaysFunctionExpression(function, args);
                case BuiltinFunction.DECIMAL:
                    return new DecimalFunctionExpression(function, args);
                case BuiltinFunction.BINOM_DIST_RANGE:
                    return new BinomDistRangeFunctionExpression(function, args);
                case BuiltinFunction.GAMMA:
                    return new GAMMAFunctionExpression(function, args);
                case BuiltinFunction.T_DIST:
                    return new T_DISTFunctionExpression(function, args);
                case BuiltinFunction.IMCOT:
                    return new ImCotFunctionExpression(function, args);
                case BuiltinFunction.IMCSCH:
                    return new IMCSCHFunctionExpression(function, args);
                case BuiltinFunction.IMSEC:
                    return new IMSECFunctionExpression(function, args);
                case BuiltinFunction.IMSECH:
                    return new IMSECHFunctionExpression(function, args);
                case BuiltinFunction.ISOWEEKNUM:
                    return new IsoWeekNumFunctionExpression(function, args);
                // COVARIANCE_P and COVARIANCE_S share CovarianceFunctionExpression. Only the
                // descriptor indicates which of the two was called.
                case BuiltinFunction.COVARIANCE_P:
                case BuiltinFunction.COVARIANCE_S:
                    return new CovarianceFunctionExpression(function, args);
                case BuiltinFunction.CHISQ_DIST:
                    return new CHISQ_DISTFunctionExpression(function, args);
                case BuiltinFunction.CHISQ_INV:
                    return new CHISQ_INVFunctionExpression(function, args);
                case BuiltinFunction.ERF_PRECISE:
                    return new ERF_PRECISEFunctionExpression(function, args);
                case BuiltinFunction.ERFC_PRECISE:
                    return new ERFC_PRECISEFunctionExpression(function, args);
                case BuiltinFunction.CONFIDENCE_T:
                    return new CONFIDENCE_TFunctionExpression(function, args);
                case BuiltinFunction.GAMMALN_PRECISE:
                    return new GAMMALN_PRECISEFunctionExpression(function, args);
                case BuiltinFunction.F_DIST:
                    return new F_DistFunctionExpression(function, args);
                // NORM_DIST reuses NormDistFunctionExpression, the class already built for
                // NORMDIST.
                case BuiltinFunction.NORM_DIST:
                    return new NormDistFunctionExpression(function, args);
                case BuiltinFunction.F_INV:
                    return new F_INVFunctionExpression(function, args);
                case BuiltinFunction.T_INV:
                    return new T_INVFunctionExpression(function, args);
                case BuiltinFunction.T_INV_2T:
                    return new T_INV_2TFunctionExpression(function, args);
                case BuiltinFunction.BETA_INV:
                    return new Beta_InvFunctionExpression(function, args);
                case BuiltinFunction.NUMBERVALUE:
                    return new NUMBERVALUEFunctionExpression(function, args);
                case BuiltinFunction.FILTERXML:
                    return new FILTERXMLFunctionExpression(function, args);
                // DURATION and MDURATION use one class, but they do not rely on stacked labels.
                // The constructor receives an extra flag, false for DURATION and true for
                // MDURATION, so the variant is fixed when the object is created.
                case BuiltinFunction.DURATION:
                    return new DurationFunctionExpression(function, args, false);
                case BuiltinFunction.MDURATION:
                    return new DurationFunctionExpression(function, args, true);
                // EXPONDIST and EXPON_DIST share ExpondistFunctionExpression through stacked
                // labels.
                case BuiltinFunction.EXPONDIST:
                case BuiltinFunction.EXPON_DIST:
                    return new ExpondistFunctionExpression(function, args);
                case BuiltinFunction.F_DIST_RT:
                    return new F_Dist_RtFunctionExpression(function, args);
                case BuiltinFunction.DOLLARDE:
                    return new DollardeFunctionExpression(function, args);
                case BuiltinFunction.DOLLARFR:
                    return new DollarFrFunctionExpession(function, args);
                case BuiltinFunction.FACTDOUBLE:
                    return new FactDoubleFunctionExpression(function, args);
                case BuiltinFunction.BETA_DIST:
                    return new Beta_DistFunctionExpression(function, args);
                case BuiltinFunction.F_INV_RT:
                    return new F_INV_RTFunctionExpression(function, args);
                case BuiltinFunction.MROUND:
                    return new MROUNDFunctionExpression(function, args);
                case BuiltinFunction.EFFECT:
                    return new EFFECTFunctionExpression(function, args);
                case BuiltinFunction.CUMIPMT:
                    return new CUMIPMTFunctionExpression(function, args);
                case BuiltinFunction.CUMPRINC:
                    return new CUMPRINCFunctionExpression(function, args);
                case BuiltinFunction.TEXTJOIN:
                    return new Beta_DistFunctionExpression(function, args);
                // EDATE, EOMONTH and YEARFRAC each map to a distinct date class.
                case BuiltinFunction.EDATE:
                    return new EDateFunctionExpression(function, args);
                case BuiltinFunction.EOMONTH:
                    return new EOMonthFunctionExpression(function, args);
                case BuiltinFunction.YEARFRAC:
                    return new YearFracFunctionExpression(function, args);
                // The depreciation and accrued-interest functions AMORDEGRC, ACCRINT, ACCRINTM and
                // AMORLINC have one class each.
                case BuiltinFunction.AMORDEGRC:
                    return new AMorDeGrcFunctionExpression(function, args);
                case BuiltinFunction.ACCRINT:
                    return new AccrIntFunctionExpression(function, args);
                case BuiltinFunction.ACCRINTM:
                    return new AccrIntMFunctionExpression(function, args);
                case BuiltinFunction.AMORLINC:
                    return new AMORLINCFunctionExpression(function, args);
                // Six coupon ids collapse into COUPDAYxxxFunctionExpression, the largest
                // stacked-label group in this switch. A call to COUPNUM and a call to COUPPCD
                // build the same class, and they differ only in the descriptor id passed along.
                case BuiltinFunction.COUPDAYBS:
                case BuiltinFunction.COUPDAYS:
                case BuiltinFunction.COUPDAYSNC:
                case BuiltinFunction.COUPNCD:
                case BuiltinFunction.COUPNUM:
                case BuiltinFunction.COUPPCD:
                    return new COUPDAYxxxFunctionExpression(function, args);
                // The security pricing and yield functions from INTRATE to PRICEMAT each have
                // their own class, including the four ODD-period variants.
                case BuiltinFunction.INTRATE:
                    return new INTRATEFunctionExpression(function, args);
                case BuiltinFunction.PRICE:
                    return new PRICEFunctionExpression(function, args);
                case BuiltinFunction.SQRTPI:
                    return new SQRTPIFunctionExpression(function, args);
                case BuiltinFunction.NOMINAL:
                    return new NOMINALFunctionExpression(function, args);
                case BuiltinFunction.YIELD:
                    return new YIELDFunctionExpression(function, args);
                case BuiltinFunction.YIELDMAT:
                    return new YIELDMATFunctionExpression(function, args);
                case BuiltinFunction.YIELDDISC:
                    return new YIELDDISCFunctionExpression(function, args);
                case BuiltinFunction.ODDLPRICE:
                    return new ODDLPRICEFunctionExpression(function, args);
                case BuiltinFunction.ODDFYIELD:
                    return new ODDFYIELDFunctionExpression(function, args);
                case BuiltinFunction.ODDLYIELD:
                    return new ODDLYIELDFunctionExpression(function, args);
                case BuiltinFunction.ODDFPRICE:
                    return new ODDFPRICEFunctionExpression(function, args);
                case BuiltinFunction.RECEIVED:
                    return new RECEIVEDFunctionExpression(function, args);
                case BuiltinFunction.QUOTIENT:
                    return new QUOTIENTFunctionExpression(function, args);
                case BuiltinFunction.SERIESSUM:
                    return new SERIESSUMFunctionExpression(function, args);
                case BuiltinFunction.WEEKNUM:
                    return new WEEKNUMFunctionExpression(function, args);
                case BuiltinFunction.IFERROR:
                    return new IFERRORFunctionExpression(function, args);
                case BuiltinFunction.DISC:
                    return new DISCFunctionExpression(function, args);
                case BuiltinFunction.TBILLYIELD:
                    return new TBILLYIELDFunctionExpression(function, args);
                case BuiltinFunction.TBILLPRICE:
                    return new TBILLPRICEFunctionExpression(function, args);
                case BuiltinFunction.TBILLEQ:
                    return new TBILLEQFunctionExpression(function, args);
                case BuiltinFunction.PRICEDISC:
                    return new PRICEDISCFunctionExpression(function, args);
                case BuiltinFunction.PRICEMAT:
                    return new PRICEMATFunctionExpression(function, args);
                // WEBSERVICE and FIELDVALUE take the standard descriptor and argument pair, like
                // every other non-shared case.
                case BuiltinFunction.WEBSERVICE:
                    return new WEBSERVICEFunctionExpression(function, args);
                case BuiltinFunction.FIELDVALUE:
                    return new FieldValueFunctionExpression(function, args);
                // _FV is a distinct id from FV and maps to a separate class,
                // _FVFunctionExpression.
                case BuiltinFunction._FV:
                    return new _FVFunctionExpression(function, args);
                // LET, LAMBDA, MAP, MAKEARRAY and ISOMITTED each have their own class. They
                // receive their arguments as expression objects, not values, which is what a class
                // needs if it is to treat arguments as names or function bodies.
                case BuiltinFunction.LET:
                    return new LetFunctionExpression(function, args);
                case BuiltinFunction.ARRAYTOTEXT:
                    return new ArrayToTextFunctionExpression(function, args);
                case BuiltinFunction.LAMBDA:
                    return new LambdaFunctionExpression(function, args);
                case BuiltinFunction.MAP:
                    return new MapFunctionExpression(function, args);
                // REDUCE and SCAN share ReduceScanFunctionExpression, and BYROW and BYCOL share
                // ByRowByColFunctionExpression.
                case BuiltinFunction.REDUCE:
                case BuiltinFunction.SCAN:
                    return new ReduceScanFunctionExpression(function, args);
                case BuiltinFunction.MAKEARRAY:
                    return new MakeArrayFunctionExpression(function, args);
                case BuiltinFunction.BYROW:
                case BuiltinFunction.BYCOL:
                    return new ByRowByColFunctionExpression(function, args);
                case BuiltinFunction.ISOMITTED:
                    return new IsOmittedFunctionExpression(function, args);
                // From here down, most array and text-shaping pairs share one class per pair
                // through stacked labels: TEXTBEFORE/TEXTAFTER, VSTACK/HSTACK, TOROW/TOCOL,
                // WRAPROWS/WRAPCOLS, TAKE/DROP and CHOOSEROWS/CHOOSECOLS.
                case BuiltinFunction.TEXTBEFORE:
                case BuiltinFunction.TEXTAFTER:
                    return new TextBefore_AfterFunctionExpression(function, args);
                case BuiltinFunction.TEXTSPLIT:
                    return new TextSplitFunctionExpression(function, args);
                case BuiltinFunction.VSTACK:
                case BuiltinFunction.HSTACK:
                    return new V_HStackFunctionExpression(function, args);
                case BuiltinFunction.TOROW:
                case BuiltinFunction.TOCOL:
                    return new ToRow_ColFunctionExpression(function, args);
                case BuiltinFunction.WRAPROWS:
                case BuiltinFunction.WRAPCOLS:
                    return new WrapRows_ColsFunctionExpression(function, args);
                case BuiltinFunction.TAKE:
                case BuiltinFunction.DROP:
                    return new Take_DropFunctionExpression(function, args);
                case BuiltinFunction.CHOOSEROWS:
                case BuiltinFunction.CHOOSECOLS:
                    return new ChooseRows_ColsFunctionExpression(function, args);
                // EXPAND and TEXTSPLIT are the array and text functions in this region with a
                // class of their own.
                case BuiltinFunction.EXPAND:
                    return new ExpandFunctionExpression(function, args);
                // The four FORECAST_ETS ids each map to a separate class, unlike the stacked array
                // pairs just above.
                case BuiltinFunction.FORECAST_ETS_SEASONALITY:
                    return new Forecast_Ets_SeasonalityFunctionExpression(function, args);
                case BuiltinFunction.FORECAST_ETS:
                    return new Forecast_EtsFunctionExpression(function, args);
                case BuiltinFunction.FORECAST_ETS_STAT:
                    return new Forecast_Ets_StatFunctionExpression(function, args);
                case BuiltinFunction.FORECAST_ETS_CONFINT:
                    return new Forecast_Ets_ConfIntFunctionExpression(function, args);
                case BuiltinFunction.TRIMRANGE:
                    return new TrimRangeFunctionExpression(function, args);
                // REGEXEXTRACT, REGEXREPLACE and REGEXTEST each build a separate class.
                case BuiltinFunction.REGEXEXTRACT:
                    return new RegexExtractFunctionExpression(function, args);
                case BuiltinFunction.REGEXREPLACE:
                    return new RegexReplaceFunctionExpression(function, args);
                case BuiltinFunction.REGEXTEST:
                    return new RegexTestFunctionExpression(function, args);
                // Any id without an explicit case lands here, including a value outside the named
                // enum members. It is never rejected. It always becomes either a custom or an
                // unknown function expression.
                default:
                    // Only an id equal to the enum value cast from 654 produces a
                    // CustomFunctionExpression. Every other unmatched id becomes an
                    // UnknownFunctionExpression, which receives the same descriptor and arguments.
                    if (function._functionId == (BuiltinFunction)654)
                        return new CustomFunctionExpression(function, args);
                    else
                        return new UnknownFunctionExpression(function, args);
            }
        }
    }
}
