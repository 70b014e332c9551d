using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The built-in functions (name, argument counts, attributes), the comparison operators and the
    /// texts of the logical values.
    /// </summary>
    internal static class BuiltInDatas
    {
        internal const string TRUE = "TRUE";
        internal const string FALSE = "FALSE";

        /// <summary>
        /// The BIFF8 sheet size (65,536 rows, 256 columns): the relative row and column offsets of its
        /// formula records (RgceLocRel) are stored in 16 and 8 bits and wrap by it.
        /// </summary>
        internal const int WorksheetRowCount = 65536;
        internal const int WorksheetColumnCount = 256;

        /// <summary>
        /// One entry per <see cref="BuiltinFunction"/>: its member name, the least and most argument
        /// counts and attribute letters: the returned type (n number, t text, e error, d date, T time,
        /// r reference, a array, v variant; none for logical), V volatile, S spillable, Y dynamic-array
        /// function, X a function that files write with the "_xlfn." prefix.
        /// </summary>
        private const string Table =
            "COUNT 1 255 n;IF 2 3 v;ISNA 1 1;ISERROR 1 1;SUM 1 255 n;AVERAGE 1 255 n;MIN 1 255 n;MAX 1 255 n;" +
            "ROW 0 1 nS;COLUMN 0 1 nS;NA 0 0 e;NPV 2 255 n;STDEV 1 255 n;DOLLAR 1 2 t;FIXED 1 3 t;SIN 1 1 n;" +
            "COS 1 1 n;TAN 1 1 n;ATAN 1 1 n;PI 0 0 n;SQRT 1 1 n;EXP 1 1 n;LN 1 1 n;LOG10 1 1 n;ABS 1 1 n;INT 1 1 n;" +
            "SIGN 1 1 n;ROUND 2 2 n;LOOKUP 2 3 v;INDEX 2 4 r;REPT 2 2 t;MID 3 3 t;LEN 1 1 n;VALUE 1 1 n;TRUE 0 0;" +
            "FALSE 0 0;AND 1 255;OR 1 255;NOT 1 1;MOD 2 2 n;DCOUNT 3 3 n;DSUM 3 3 n;DAVERAGE 3 3 n;DMIN 3 3 n;" +
            "DMAX 3 3 n;DSTDEV 3 3 n;VAR 1 255 n;DVAR 3 3 n;TEXT 2 2 t;LINEST 1 4 aS;TREND 1 4 aS;LOGEST 1 4 aS;" +
            "GROWTH 1 4 aS;PV 3 5 n;FV 3 5 n;NPER 3 5 n;PMT 3 5 n;RATE 3 6 n;MIRR 3 3 n;IRR 1 2 n;RAND 0 0 nV;" +
            "MATCH 2 3 n;DATE 3 3 d;TIME 3 3 T;DAY 1 1 n;MONTH 1 1 n;YEAR 1 1 n;WEEKDAY 1 2 n;HOUR 1 1 n;" +
            "MINUTE 1 1 n;SECOND 1 1 n;NOW 0 0 dV;AREAS 1 1 n;ROWS 1 1 n;COLUMNS 1 1 n;OFFSET 3 5 rV;SEARCH 2 3 n;" +
            "TRANSPOSE 1 1 aS;TYPE 1 1 n;ATAN2 2 2 n;ASIN 1 1 n;ACOS 1 1 n;CHOOSE 2 255 v;HLOOKUP 3 4 v;" +
            "VLOOKUP 3 4 v;ISREF 1 1;LOG 1 2 n;CHAR 1 1 t;LOWER 1 1 t;UPPER 1 1 t;PROPER 1 1 t;LEFT 1 2 t;" +
            "RIGHT 1 2 t;EXACT 2 2;TRIM 1 1 t;REPLACE 4 4 t;SUBSTITUTE 3 4 t;CODE 1 1 n;FIND 2 3 n;CELL 1 2 vV;" +
            "ISERR 1 1;ISTEXT 1 1;ISNUMBER 1 1;ISBLANK 1 1;T 1 1 t;N 1 1 n;DATEVALUE 1 1 n;TIMEVALUE 1 1 n;SLN 3 3 n;" +
            "SYD 4 4 n;DDB 4 5 n;INDIRECT 1 2 rV;CLEAN 1 1 t;MDETERM 1 1 n;MINVERSE 1 1 aS;MMULT 2 2 aS;IPMT 4 6 n;" +
            "PPMT 4 6 n;COUNTA 1 255 n;PRODUCT 1 255 n;FACT 1 1 n;DPRODUCT 3 3 n;ISNONTEXT 1 1;STDEVP 1 255 n;" +
            "VARP 1 255 n;DSTDEVP 3 3 n;DVARP 3 3 n;TRUNC 1 2 n;ISLOGICAL 1 1;DCOUNTA 3 3 n;USDOLLAR 1 2 t;" +
            "FINDB 2 3 n;SEARCHB 2 3 n;REPLACEB 4 4 t;LEFTB 1 2 t;RIGHTB 1 2 t;MIDB 3 3 t;LENB 1 1 n;ROUNDUP 2 2 n;" +
            "ROUNDDOWN 2 2 n;ASC 1 1 t;DBCS 1 1 t;JIS 1 1 t;RANK 2 3 n;ADDRESS 2 5 t;DAYS360 2 3 n;TODAY 0 0 dV;" +
            "VDB 5 7 n;MEDIAN 1 255 n;SUMPRODUCT 1 255 n;SINH 1 1 n;COSH 1 1 n;TANH 1 1 n;ASINH 1 1 n;ACOSH 1 1 n;" +
            "ATANH 1 1 n;DGET 3 3 v;INFO 1 1 vV;DB 4 5 n;FREQUENCY 2 2 aS;ERROR_TYPE 1 1 n;AVEDEV 1 255 n;" +
            "BETADIST 3 5 n;GAMMALN 1 1 n;BETAINV 3 5 n;BINOMDIST 4 4 n;CHIDIST 2 2 n;CHIINV 2 2 n;COMBIN 2 2 n;" +
            "CONFIDENCE 3 3 n;CRITBINOM 3 3 n;EVEN 1 1 n;EXPONDIST 3 3 n;FDIST 3 3 n;FINV 3 3 n;FISHER 1 1 n;" +
            "FISHERINV 1 1 n;FLOOR 2 2 n;GAMMADIST 4 4 n;GAMMAINV 3 3 n;CEILING 2 2 n;HYPGEOMDIST 4 4 n;" +
            "LOGNORMDIST 3 3 n;LOGINV 3 3 n;NEGBINOMDIST 3 3 n;NORMDIST 4 4 n;NORMSDIST 1 1 n;NORMINV 3 3 n;" +
            "NORMSINV 1 1 n;STANDARDIZE 3 3 n;ODD 1 1 n;PERMUT 2 2 n;POISSON 3 3 n;TDIST 3 3 n;WEIBULL 4 4 n;" +
            "SUMXMY2 2 2 n;SUMX2MY2 2 2 n;SUMX2PY2 2 2 n;CHITEST 2 2 n;CORREL 2 2 n;COVAR 2 2 n;FORECAST 3 3 n;" +
            "FTEST 2 2 n;INTERCEPT 2 2 n;PEARSON 2 2 n;RSQ 2 2 n;STEYX 2 2 n;SLOPE 2 2 n;TTEST 4 4 n;PROB 3 4 n;" +
            "DEVSQ 1 255 n;GEOMEAN 1 255 n;HARMEAN 1 255 n;SUMSQ 1 255 n;KURT 1 255 n;SKEW 1 255 n;ZTEST 2 3 n;" +
            "LARGE 2 2 n;SMALL 2 2 n;QUARTILE 2 2 n;PERCENTILE 2 2 n;PERCENTRANK 2 3 n;MODE 1 255 n;TRIMMEAN 2 2 n;" +
            "TINV 2 2 n;CONCATENATE 1 255 t;POWER 2 2 n;RADIANS 1 1 n;DEGREES 1 1 n;SUBTOTAL 2 255 n;SUMIF 2 3 n;" +
            "COUNTIF 2 2 n;COUNTBLANK 1 1 n;ISPMT 4 4 n;DATEDIF 3 3 n;ROMAN 1 2 t;GETPIVOTDATA 2 255 v;" +
            "HYPERLINK 1 2 v;AVERAGEA 1 255 n;MAXA 1 255 n;MINA 1 255 n;STDEVPA 1 255 n;VARPA 1 255 n;STDEVA 1 255 n;" +
            "VARA 1 255 n;BAHTTEXT 1 1 t;RTD 3 255 v;HEX2BIN 1 2 t;HEX2DEC 1 1 n;HEX2OCT 1 2 t;DEC2BIN 1 2 t;" +
            "DEC2HEX 1 2 t;DEC2OCT 1 2 t;OCT2BIN 1 2 t;OCT2HEX 1 2 t;OCT2DEC 1 1 n;BIN2DEC 1 1 n;BIN2OCT 1 2 t;" +
            "BIN2HEX 1 2 t;IMSUB 2 2 t;IMDIV 2 2 t;IMPOWER 2 2 t;IMABS 1 1 n;IMSQRT 1 1 t;IMLN 1 1 t;IMLOG2 1 1 t;" +
            "IMLOG10 1 1 t;IMSIN 1 1 t;IMCOS 1 1 t;IMEXP 1 1 t;IMARGUMENT 1 1 n;IMCONJUGATE 1 1 t;IMAGINARY 1 1 n;" +
            "IMREAL 1 1 n;COMPLEX 2 3 t;IMSUM 1 255 t;IMPRODUCT 1 255 t;SERIESSUM 4 4 n;FACTDOUBLE 1 1 n;" +
            "SQRTPI 1 1 n;QUOTIENT 2 2 n;DELTA 1 2 n;GESTEP 1 2 n;ISEVEN 1 1;ISODD 1 1;MROUND 2 2 n;ERF 1 2 n;" +
            "ERFC 1 1 n;BESSELJ 2 2 n;BESSELK 2 2 n;BESSELY 2 2 n;BESSELI 2 2 n;XIRR 2 3 n;XNPV 3 3 n;PRICEMAT 5 6 n;" +
            "YIELDMAT 5 6 n;INTRATE 4 5 n;RECEIVED 4 5 n;DISC 4 5 n;PRICEDISC 4 5 n;YIELDDISC 4 5 n;TBILLEQ 3 3 n;" +
            "TBILLPRICE 3 3 n;TBILLYIELD 3 3 n;PRICE 6 7 n;YIELD 6 7 n;DOLLARDE 2 2 n;DOLLARFR 2 2 n;NOMINAL 2 2 n;" +
            "EFFECT 2 2 n;CUMPRINC 6 6 n;CUMIPMT 6 6 n;EDATE 2 2 d;EOMONTH 2 2 d;YEARFRAC 2 3 n;COUPDAYBS 3 4 n;" +
            "COUPDAYS 3 4 n;COUPDAYSNC 3 4 n;COUPNCD 3 4 n;COUPNUM 3 4 n;COUPPCD 3 4 n;DURATION 5 6 n;" +
            "MDURATION 5 6 n;ODDLPRICE 7 8 n;ODDLYIELD 7 8 n;ODDFPRICE 8 9 n;ODDFYIELD 8 9 n;RANDBETWEEN 2 2 nV;" +
            "WEEKNUM 1 2 n;AMORDEGRC 6 7 n;AMORLINC 6 7 n;CONVERT 3 3 n;ACCRINT 6 8 n;ACCRINTM 4 5 n;WORKDAY 2 3 d;" +
            "NETWORKDAYS 2 3 n;RENLABEX 0 255 v;MULTINOMIAL 1 255 n;LCM 1 255 n;FVSCHEDULE 2 2 n;IFERROR 2 2 v;" +
            "COUNTIFS 2 255 n;SUMIFS 3 255 n;AVERAGEIF 2 3 n;AVERAGEIFS 3 255 n;TRIMRANGE 1 3 rSYX;" +
            "_TRO_LEADING 1 1 rSYX;_TRO_TRAILING 1 1 rSYX;_TRO_ALL 1 1 rSYX;REGEXTEST 2 3 X;REGEXEXTRACT 2 4 tSX;" +
            "REGEXREPLACE 3 5 tX;XLOOKUP 3 6 vSYX;XMATCH 2 4 nSYX;AGGREGATE 3 255 nX;BETA_DIST 4 6 nX;" +
            "BETA_INV 3 5 nX;BINOM_DIST 4 4 nX;BINOM_INV 3 3 nX;CEILING_PRECISE 1 2 n;CHISQ_DIST 3 3 nX;" +
            "CHISQ_DIST_RT 2 2 nX;CHISQ_INV 2 2 nX;CHISQ_INV_RT 2 2 nX;CHISQ_TEST 2 2 nX;CONFIDENCE_NORM 3 3 nX;" +
            "CONFIDENCE_T 3 3 nX;COVARIANCE_P 2 2 nX;COVARIANCE_S 2 2 nX;ERF_PRECISE 1 1 nX;ERFC_PRECISE 1 1 nX;" +
            "EUROCONVERT 3 5 n;EXPON_DIST 3 3 nX;F_DIST 4 4 nX;F_DIST_RT 3 3 nX;F_INV 3 3 nX;F_INV_RT 3 3 nX;" +
            "FLOOR_PRECISE 1 2 n;F_TEST 2 2 nX;GAMMA_DIST 4 4 nX;GAMMA_INV 3 3 nX;GAMMALN_PRECISE 1 1 nX;" +
            "HYPGEOM_DIST 5 5 nX;LOGNORM_DIST 4 4 nX;LOGNORM_INV 3 3 nX;MODE_MULT 1 255 aSX;MODE_SNGL 1 255 nX;" +
            "NEGBINOM_DIST 4 4 nX;NETWORKDAYS_INTL 2 4 nX;NORM_DIST 4 4 nX;NORM_INV 3 3 nX;NORM_S_DIST 2 2 nX;" +
            "NORM_S_INV 1 1 nX;PERCENTILE_EXC 2 2 nX;PERCENTILE_INC 2 2 nX;PERCENTRANK_EXC 2 3 nX;" +
            "PERCENTRANK_INC 2 3 nX;POISSON_DIST 3 3 nX;QUARTILE_EXC 2 2 nX;QUARTILE_INC 2 2 nX;RANK_AVG 2 3 nX;" +
            "RANK_EQ 2 3 nX;STDEV_P 1 255 nX;STDEV_S 1 255 nX;T_DIST 3 3 nX;T_DIST_2T 2 2 nX;T_DIST_RT 2 2 nX;" +
            "T_INV 2 2 nX;T_INV_2T 2 2 nX;T_TEST 4 4 nX;VAR_P 1 255 nX;VAR_S 1 255 nX;WEIBULL_DIST 4 4 nX;" +
            "WORKDAY_INTL 2 4 dX;Z_TEST 2 3 nX;CEILING_MATH 1 3 nX;ISO_CEILING 1 2 n;FLOOR_MATH 1 3 nX;ACOT 1 1 nX;" +
            "ACOTH 1 1 nX;COT 1 1 nX;COTH 1 1 nX;CSC 1 1 nX;CSCH 1 1 nX;SEC 1 1 nX;SECH 1 1 nX;UNICODE 1 1 nX;" +
            "ARABIC 1 1 nX;UNICHAR 1 1 tX;PERMUTATIONA 2 2 nX;PDURATION 3 3 nX;BASE 2 3 tX;ISFORMULA 1 1 X;" +
            "XOR 1 255 X;MUNIT 1 1 aSX;IMCSC 1 1 tX;GAUSS 1 1 nX;ENCODEURL 1 1 tX;PHI 1 1 nX;COMBINA 2 2 nX;" +
            "RRI 3 3 nX;IMCOSH 1 1 tX;BITLSHIFT 2 2 nX;IMTAN 1 1 tX;IMSINH 1 1 tX;BITOR 2 2 nX;BITAND 2 2 nX;" +
            "DAYS 2 2 nX;DECIMAL 2 2 nX;BITXOR 2 2 nX;BITRSHIFT 2 2 nX;IFNA 2 2 vX;BINOM_DIST_RANGE 3 4 nX;" +
            "FORMULATEXT 1 1 tX;GAMMA 1 1 nX;IMCOT 1 1 tX;IMCSCH 1 1 tX;IMSEC 1 1 tX;IMSECH 1 1 tX;ISOWEEKNUM 1 1 nX;" +
            "SHEET 0 1 nX;SHEETS 0 1 nX;SKEW_P 1 255 nX;NUMBERVALUE 1 3 nX;FILTERXML 2 2 vSX;" +
            "FORECAST_ETS_STAT 3 6 nX;FORECAST_ETS 3 6 nX;FORECAST_ETS_CONFINT 3 7 nX;FORECAST_LINEAR 3 3 nX;" +
            "FORECAST_ETS_SEASONALITY 2 4 nX;WEBSERVICE 1 1 tX;TEXTJOIN 3 255 tX;CONCAT 1 255 tX;MINIFS 3 255 nX;" +
            "MAXIFS 3 255 nX;IFS 2 255 vX;SWITCH 3 255 vX;FILTER 2 3 aSYX;RANDARRAY 0 5 aSYXV;SEQUENCE 1 4 aSYX;" +
            "SINGLE 1 1 vX;SORT 1 4 aSYX;SORTBY 2 255 aSYX;UNIQUE 1 3 aSYX;ANCHORARRAY 1 1 rX;FIELDVALUE 2 2 vX;" +
            "_FV 2 2 vX;LET 3 253 vSX;ARRAYTOTEXT 1 2 tX;VALUETOTEXT 1 2 tX;MAP 2 253 aSYX;REDUCE 3 3 vSYX;" +
            "SCAN 3 3 aSYX;MAKEARRAY 3 3 aSYX;BYROW 2 2 aSYX;BYCOL 2 2 aSYX;ISOMITTED 1 1 X;LAMBDA 1 253 vX;" +
            "TEXTBEFORE 2 6 tSX;TEXTAFTER 2 6 tSX;TEXTSPLIT 2 6 aSYX;VSTACK 1 255 aSYX;HSTACK 1 255 aSYX;" +
            "TOROW 1 3 aSYX;TOCOL 1 3 aSYX;WRAPROWS 2 3 aSYX;WRAPCOLS 2 3 aSYX;TAKE 2 3 aSYX;DROP 2 3 aSYX;" +
            "CHOOSEROWS 2 255 aSYX;CHOOSECOLS 2 255 aSYX;EXPAND 2 4 aSYX;IMAGE 1 5 vX";

        internal static Function.FunctionSet BuiltInFunctions;
        private static readonly Function[] _functions = new Function[Function.BUILTIN_FUNCTION_LENGTH];

        /// <summary>
        /// Upper-case forms of the characters 0 to 254 (Latin-1), as sheets compare text.
        /// </summary>
        internal static readonly char[] AnsiUpperCharacters = CreateAnsiUpperCharacters();

        static BuiltInDatas()
        {
            foreach (var entry in Table.Split(';'))
            {
                var parts = entry.Split(' ');
                var id = (BuiltinFunction)Enum.Parse(typeof(BuiltinFunction), parts[0]);
                int min = int.Parse(parts[1]), max = int.Parse(parts[2]);
                string attributes = parts.Length > 3 ? parts[3] : string.Empty;
                Function function;
                switch (id)
                {
                    case BuiltinFunction.LET: function = new GrapeCity.CalcEngine.BuiltInFunctions.LetFunctionExpression.LetFunction(); break;
                    case BuiltinFunction.LAMBDA: function = new GrapeCity.CalcEngine.BuiltInFunctions.LambdaFunctionExpression.LambdaFunction(); break;
                    default:
                        var flags = ToFlags(attributes);
                        string name = ToName(parts[0]);
                        function = attributes.IndexOf('X') >= 0
                            ? new GrapeCity.CalcEngine.BuiltInFunctions.XlfnFunction(id, name, min, max, flags)
                            : new Function(id, name, min, max, flags);
                        break;
                }
                if (_functions[(int)id] == null)
                    _functions[(int)id] = function;
                BuiltInFunctions.Add(function);
            }
        }

        /// <summary>
        /// Registers a function that takes the place of the built-in one of its id (the spreadsheet's
        /// RTD): it is then found by that id, and first by its name.
        /// </summary>
        internal static void AddFunction(Function function)
        {
            int id = (int)function._functionId;
            if (id >= 0 && id < _functions.Length)
                _functions[id] = function;
            BuiltInFunctions.Add(function);
        }

        internal static Function GetFunction(BuiltinFunction id) => _functions[(int)id];

        internal static Function GetFunction(int id) => id >= 0 && id < _functions.Length ? _functions[id] : null;

        /// <summary>
        /// The name a formula writes: the member name with dots for underscores (NORM.S.DIST), except
        /// for the internal names that start with one.
        /// </summary>
        private static string ToName(string member)
        {
            if (member[0] == '_')
                return member;
            return member.Replace('_', '.');
        }

        private static ExpressionFlags ToFlags(string attributes)
        {
            ExpressionFlags flags = ExpressionFlags.None;
            foreach (char c in attributes)
            {
                switch (c)
                {
                    case 'n': flags |= ExpressionFlags.Number; break;
                    case 't': flags |= ExpressionFlags.Text; break;
                    case 'e': flags |= ExpressionFlags.Error; break;
                    case 'd': flags |= ExpressionFlags.Date; break;
                    case 'T': flags |= ExpressionFlags.Time; break;
                    case 'r': flags |= ExpressionFlags.Reference; break;
                    case 'a': flags |= ExpressionFlags.Array; break;
                    case 'v': flags |= ExpressionFlags.Variant; break;
                    case 'V': flags |= ExpressionFlags.Volatile; break;
                    case 'S': flags |= ExpressionFlags.Spillable; break;
                    case 'Y': flags |= ExpressionFlags.DynamicArrayFunction; break;
                }
            }
            return flags;
        }

        private static char[] CreateAnsiUpperCharacters()
        {
            var result = new char[255];
            for (int i = 0; i < result.Length; i++)
                result[i] = char.ToUpperInvariant((char)i);
            return result;
        }

        #region comparison operators

        internal struct EqualsOperator : ILogicalOperator
        {
            public ExpressionTypes ExpressionType => ExpressionTypes.Equals;
            public string Symbol => "=";
            public bool Test(int comparison) => comparison == 0;
        }

        internal struct DoesNotEqualsOperator : ILogicalOperator
        {
            public ExpressionTypes ExpressionType => ExpressionTypes.DoesNotEquals;
            public string Symbol => "<>";
            public bool Test(int comparison) => comparison != 0;
        }

        internal struct GreaterThanOperator : ILogicalOperator
        {
            public ExpressionTypes ExpressionType => ExpressionTypes.GreaterThan;
            public string Symbol => ">";
            public bool Test(int comparison) => comparison > 0;
        }

        internal struct GreaterThanOrEqualsOperator : ILogicalOperator
        {
            public ExpressionTypes ExpressionType => ExpressionTypes.GreaterThanOrEquals;
            public string Symbol => ">=";
            public bool Test(int comparison) => comparison >= 0;
        }

        internal struct LessThanOperator : ILogicalOperator
        {
            public ExpressionTypes ExpressionType => ExpressionTypes.LessThan;
            public string Symbol => "<";
            public bool Test(int comparison) => comparison < 0;
        }

        internal struct LessThanOrEqualsOperator : ILogicalOperator
        {
            public ExpressionTypes ExpressionType => ExpressionTypes.LessThanOrEquals;
            public string Symbol => "<=";
            public bool Test(int comparison) => comparison <= 0;
        }

        #endregion
    }

    /// <summary>
    /// A comparison operator: its node type, its symbol and which outcomes of a comparison make it true.
    /// </summary>
    internal interface ILogicalOperator
    {
        ExpressionTypes ExpressionType { get; }
        string Symbol { get; }
        bool Test(int comparison);
    }
}
