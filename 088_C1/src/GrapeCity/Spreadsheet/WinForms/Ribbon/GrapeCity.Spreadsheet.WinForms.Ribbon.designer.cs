using CalcEngineFunction = GrapeCity.CalcEngine.BuiltinFunction;
using C1.Win.Ribbon;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    partial class RibbonBar
    {
        private RibbonGroup CreateFunctionLibraryGroup(
            RibbonTab tab, System.ComponentModel.ComponentResourceManager resources)
        {
            //
            // ribbonGroupFunctionLibrary
            //
            RibbonGroup ribbonGroupFunctionLibrary = new RibbonGroup(
                "FunctionLibrary");
            ribbonGroupFunctionLibrary.IconSet.AddAll(
                RibbonResourceManager.RibbonIcons.Function);

            //
            // ribbonButtonFormulaInsertFunction
            //
            RibbonButton ribbonButtonFormulaInsertFunction = new RibbonButton(
                "InsertFunction");
            ribbonButtonFormulaInsertFunction.IconSet.AddAll(
                RibbonResourceManager.RibbonIcons.Function);
            ribbonButtonFormulaInsertFunction.ShortcutKeys =
                System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F3;

            //
            // ribbonSplitButtonFormulaAutoSum
            //
            RibbonSplitButton ribbonSplitButtonFormulaAutoSum =
                CreateAutoSumSplitButton();
            ribbonSplitButtonFormulaAutoSum.IconSet.AddAll(
                RibbonResourceManager.RibbonIcons.AutoSum);
            ((RibbonButton)ribbonSplitButtonFormulaAutoSum.Items[0]).IconSet
                .AddAll(RibbonResourceManager.RibbonIcons.AutoSum);

            ribbonGroupFunctionLibrary.Add(ribbonButtonFormulaInsertFunction);
            ribbonGroupFunctionLibrary.AddSeparator(true, false);
            ribbonGroupFunctionLibrary.Add(ribbonSplitButtonFormulaAutoSum);

            string[] name = { "Financial", "Logical", "Text", "DateTime",
                              "LookupReference", "MathTrig"};
            FunctionCategory[] category = {
                FunctionCategory.Financial,
                FunctionCategory.Logical,
                FunctionCategory.Text,
                FunctionCategory.DateTime,
                FunctionCategory.LookupReference,
                FunctionCategory.MathTrigonometry };
            CalcEngineFunction[][] function =
            [
                [ CalcEngineFunction.ACCRINT, CalcEngineFunction.ACCRINTM,
                  CalcEngineFunction.AMORLINC, CalcEngineFunction.COUPDAYBS,
                  CalcEngineFunction.COUPDAYS, CalcEngineFunction.COUPDAYSNC,
                  CalcEngineFunction.COUPNCD, CalcEngineFunction.COUPNUM,
                  CalcEngineFunction.COUPPCD, CalcEngineFunction.CUMIPMT,
                  CalcEngineFunction.CUMPRINC, CalcEngineFunction.DB,
                  CalcEngineFunction.DDB, CalcEngineFunction.DISC,
                  CalcEngineFunction.DOLLARDE, CalcEngineFunction.DOLLARFR,
                  CalcEngineFunction.DURATION, CalcEngineFunction.EFFECT,
                  CalcEngineFunction.FV, CalcEngineFunction.FVSCHEDULE,
                  CalcEngineFunction.INTRATE, CalcEngineFunction.IPMT,
                  CalcEngineFunction.IRR, CalcEngineFunction.ISPMT,
                  CalcEngineFunction.MDURATION, CalcEngineFunction.MIRR,
                  CalcEngineFunction.NOMINAL, CalcEngineFunction.NPER,
                  CalcEngineFunction.NPV, CalcEngineFunction.ODDFPRICE,
                  CalcEngineFunction.ODDFYIELD, CalcEngineFunction.ODDLPRICE,
                  CalcEngineFunction.ODDLYIELD, CalcEngineFunction.PDURATION,
                  CalcEngineFunction.PMT, CalcEngineFunction.PPMT,
                  CalcEngineFunction.PRICE, CalcEngineFunction.PRICEDISC,
                  CalcEngineFunction.PRICEMAT, CalcEngineFunction.PV,
                  CalcEngineFunction.RATE, CalcEngineFunction.RECEIVED,
                  CalcEngineFunction.RRI, CalcEngineFunction.SLN,
                  CalcEngineFunction.SYD, CalcEngineFunction.TBILLEQ,
                  CalcEngineFunction.TBILLPRICE, CalcEngineFunction.TBILLYIELD,
                  CalcEngineFunction.VDB, CalcEngineFunction.XIRR,
                  CalcEngineFunction.XNPV, CalcEngineFunction.YIELD,
                  CalcEngineFunction.YIELDDISC, CalcEngineFunction.YIELDMAT ],
                [ CalcEngineFunction.AND, CalcEngineFunction.BYCOL,
                  CalcEngineFunction.BYROW, CalcEngineFunction.FALSE,
                  CalcEngineFunction.IF, CalcEngineFunction.IFERROR,
                  CalcEngineFunction.IFNA, CalcEngineFunction.IFS,
                  CalcEngineFunction.LAMBDA, CalcEngineFunction.LET,
                  CalcEngineFunction.MAKEARRAY, CalcEngineFunction.MAP,
                  CalcEngineFunction.NOT, CalcEngineFunction.OR,
                  CalcEngineFunction.REDUCE, CalcEngineFunction.SCAN,
                  CalcEngineFunction.SWITCH, CalcEngineFunction.TRUE,
                  CalcEngineFunction.XOR ],
                [ CalcEngineFunction.ARRAYTOTEXT, CalcEngineFunction.BAHTTEXT,
                  CalcEngineFunction.CHAR, CalcEngineFunction.CLEAN,
                  CalcEngineFunction.CODE, CalcEngineFunction.CONCAT,
                  CalcEngineFunction.DOLLAR, CalcEngineFunction.EXACT,
                  CalcEngineFunction.FIND, CalcEngineFunction.FIXED,
                  CalcEngineFunction.LEFT, CalcEngineFunction.LEN,
                  CalcEngineFunction.LOWER, CalcEngineFunction.MID,
                  CalcEngineFunction.NUMBERVALUE, CalcEngineFunction.PROPER,
                  CalcEngineFunction.REPLACE, CalcEngineFunction.REPT,
                  CalcEngineFunction.RIGHT, CalcEngineFunction.SEARCH,
                  CalcEngineFunction.SUBSTITUTE, CalcEngineFunction.T,
                  CalcEngineFunction.TEXT, CalcEngineFunction.TEXTAFTER,
                  CalcEngineFunction.TEXTBEFORE, CalcEngineFunction.TEXTJOIN,
                  CalcEngineFunction.TEXTSPLIT, CalcEngineFunction.TRIM,
                  CalcEngineFunction.UNICHAR, CalcEngineFunction.UNICODE,
                  CalcEngineFunction.UPPER, CalcEngineFunction.VALUE,
                  CalcEngineFunction.VALUETOTEXT ],
                [ CalcEngineFunction.DATE, CalcEngineFunction.DATEVALUE,
                  CalcEngineFunction.DAY, CalcEngineFunction.DAYS,
                  CalcEngineFunction.DAYS360, CalcEngineFunction.EDATE,
                  CalcEngineFunction.EOMONTH, CalcEngineFunction.HOUR,
                  CalcEngineFunction.ISOWEEKNUM, CalcEngineFunction.MINUTE,
                  CalcEngineFunction.MONTH, CalcEngineFunction.NETWORKDAYS,
                  CalcEngineFunction.NETWORKDAYS_INTL, CalcEngineFunction.NOW,
                  CalcEngineFunction.SECOND, CalcEngineFunction.TIME,
                  CalcEngineFunction.TIMEVALUE, CalcEngineFunction.TODAY,
                  CalcEngineFunction.WEEKDAY, CalcEngineFunction.WEEKNUM,
                  CalcEngineFunction.WORKDAY, CalcEngineFunction.WORKDAY_INTL,
                  CalcEngineFunction.YEAR, CalcEngineFunction.YEARFRAC],
                [ CalcEngineFunction.ADDRESS, CalcEngineFunction.AREAS,
                  CalcEngineFunction.CHOOSE, CalcEngineFunction.CHOOSECOLS,
                  CalcEngineFunction.CHOOSEROWS, CalcEngineFunction.COLUMN,
                  CalcEngineFunction.COLUMNS, CalcEngineFunction.DROP,
                  CalcEngineFunction.EXPAND, CalcEngineFunction.FILTER,
                  CalcEngineFunction.FORMULATEXT, CalcEngineFunction.GETPIVOTDATA,
                  CalcEngineFunction.HLOOKUP, CalcEngineFunction.HSTACK,
                  CalcEngineFunction.HYPERLINK, CalcEngineFunction.INDEX,
                  CalcEngineFunction.INDIRECT, CalcEngineFunction.LOOKUP,
                  CalcEngineFunction.MATCH, CalcEngineFunction.OFFSET,
                  CalcEngineFunction.ROW, CalcEngineFunction.ROWS,
                  CalcEngineFunction.RTD, CalcEngineFunction.SORT,
                  CalcEngineFunction.SORTBY, CalcEngineFunction.TAKE,
                  CalcEngineFunction.TOCOL, CalcEngineFunction.TOROW,
                  CalcEngineFunction.TRANSPOSE, CalcEngineFunction.TRIMRANGE,
                  CalcEngineFunction.UNIQUE, CalcEngineFunction.VLOOKUP,
                  CalcEngineFunction.VSTACK, CalcEngineFunction.WRAPCOLS,
                  CalcEngineFunction.WRAPROWS, CalcEngineFunction.XLOOKUP,
                  CalcEngineFunction.XMATCH],
                [ CalcEngineFunction.ABS, CalcEngineFunction.ACOS,
                  CalcEngineFunction.ACOSH, CalcEngineFunction.ACOT,
                  CalcEngineFunction.ACOTH, CalcEngineFunction.AGGREGATE,
                  CalcEngineFunction.ARABIC, CalcEngineFunction.ASIN,
                  CalcEngineFunction.ASINH, CalcEngineFunction.ATAN,
                  CalcEngineFunction.ATAN2, CalcEngineFunction.ATANH,
                  CalcEngineFunction.BASE, CalcEngineFunction.CEILING_MATH,
                  CalcEngineFunction.COMBIN, CalcEngineFunction.COMBINA,
                  CalcEngineFunction.COS, CalcEngineFunction.COSH,
                  CalcEngineFunction.COT, CalcEngineFunction.COTH,
                  CalcEngineFunction.CSC, CalcEngineFunction.CSCH,
                  CalcEngineFunction.DECIMAL, CalcEngineFunction.DEGREES,
                  CalcEngineFunction.EVEN, CalcEngineFunction.EXP,
                  CalcEngineFunction.FACT, CalcEngineFunction.FACTDOUBLE,
                  CalcEngineFunction.FLOOR_MATH, CalcEngineFunction.RENLABEX,
                  CalcEngineFunction.INT, CalcEngineFunction.LCM,
                  CalcEngineFunction.LN, CalcEngineFunction.LOG,
                  CalcEngineFunction.LOG10, CalcEngineFunction.MDETERM,
                  CalcEngineFunction.MINVERSE, CalcEngineFunction.MMULT,
                  CalcEngineFunction.MOD, CalcEngineFunction.MROUND,
                  CalcEngineFunction.MULTINOMIAL, CalcEngineFunction.MUNIT,
                  CalcEngineFunction.ODD, CalcEngineFunction.PI,
                  CalcEngineFunction.POWER, CalcEngineFunction.PRODUCT,
                  CalcEngineFunction.QUOTIENT, CalcEngineFunction.RADIANS,
                  CalcEngineFunction.RAND, CalcEngineFunction.RANDARRAY,
                  CalcEngineFunction.RANDBETWEEN, CalcEngineFunction.ROMAN,
                  CalcEngineFunction.ROUND, CalcEngineFunction.ROUNDDOWN,
                  CalcEngineFunction.ROUNDUP, CalcEngineFunction.SEC,
                  CalcEngineFunction.SECH, CalcEngineFunction.SEQUENCE,
                  CalcEngineFunction.SERIESSUM, CalcEngineFunction.SIGN,
                  CalcEngineFunction.SIN, CalcEngineFunction.SINH,
                  CalcEngineFunction.SQRT, CalcEngineFunction.SQRTPI,
                  CalcEngineFunction.SUBTOTAL, CalcEngineFunction.SUM,
                  CalcEngineFunction.SUMIF, CalcEngineFunction.SUMIFS,
                  CalcEngineFunction.SUMPRODUCT, CalcEngineFunction.SUMSQ,
                  CalcEngineFunction.SUMX2MY2, CalcEngineFunction.SUMX2PY2,
                  CalcEngineFunction.SUMXMY2, CalcEngineFunction.TAN,
                  CalcEngineFunction.TANH, CalcEngineFunction.TRUNC]
            ];
            CreateFunctionGalleries(name, category, function,
                ribbonGroupFunctionLibrary.Items);

            //
            // ribbonMenuMoreFunctions
            //
            string[] name1 = { "Statistical", "Engineering", "Information",
                "Compatibility", "Web"  };
            FunctionCategory[] category1 = { FunctionCategory.Statistical,
                FunctionCategory.Engineering, FunctionCategory.Information,
                FunctionCategory.Compatibility, FunctionCategory.Web };
            CalcEngineFunction[][] function1 =
            [
                [ CalcEngineFunction.AVEDEV, CalcEngineFunction.AVERAGE,
                  CalcEngineFunction.AVERAGEA, CalcEngineFunction.AVERAGEIF,
                  CalcEngineFunction.AVERAGEIFS, CalcEngineFunction.BETA_DIST,
                  CalcEngineFunction.BETA_INV, CalcEngineFunction.BINOM_DIST,
                  CalcEngineFunction.BINOM_DIST_RANGE, CalcEngineFunction.BINOM_INV,
                  CalcEngineFunction.CHISQ_DIST, CalcEngineFunction.CHISQ_DIST_RT,
                  CalcEngineFunction.CHISQ_INV, CalcEngineFunction.CHISQ_INV_RT,
                  CalcEngineFunction.CHISQ_TEST, CalcEngineFunction.CONFIDENCE_NORM,
                  CalcEngineFunction.CONFIDENCE_T, CalcEngineFunction.CORREL,
                  CalcEngineFunction.COUNT, CalcEngineFunction.COUNTA,
                  CalcEngineFunction.COUNTBLANK, CalcEngineFunction.COUNTIF,
                  CalcEngineFunction.COUNTIFS, CalcEngineFunction.COVARIANCE_P,
                  CalcEngineFunction.COVARIANCE_S, CalcEngineFunction.DEVSQ,
                  CalcEngineFunction.EXPON_DIST, CalcEngineFunction.F_DIST,
                  CalcEngineFunction.F_DIST_RT, CalcEngineFunction.F_INV,
                  CalcEngineFunction.F_INV_RT, CalcEngineFunction.F_TEST,
                  CalcEngineFunction.FISHER, CalcEngineFunction.FISHERINV,
                  CalcEngineFunction.FORECAST_ETS, CalcEngineFunction.FORECAST_ETS_CONFINT,
                  CalcEngineFunction.FORECAST_ETS_SEASONALITY, CalcEngineFunction.FORECAST_ETS_STAT,
                  CalcEngineFunction.FORECAST_LINEAR, CalcEngineFunction.FREQUENCY,
                  CalcEngineFunction.GAMMA, CalcEngineFunction.GAMMA_DIST,
                  CalcEngineFunction.GAMMA_INV, CalcEngineFunction.GAMMALN,
                  CalcEngineFunction.GAMMALN_PRECISE, CalcEngineFunction.GAUSS,
                  CalcEngineFunction.GEOMEAN, CalcEngineFunction.GROWTH,
                  CalcEngineFunction.HARMEAN, CalcEngineFunction.HYPGEOM_DIST,
                  CalcEngineFunction.INTERCEPT, CalcEngineFunction.KURT,
                  CalcEngineFunction.LARGE, CalcEngineFunction.LINEST,
                  CalcEngineFunction.LOGEST, CalcEngineFunction.LOGNORM_DIST,
                  CalcEngineFunction.LOGNORM_INV, CalcEngineFunction.MAX,
                  CalcEngineFunction.MAXA, CalcEngineFunction.MAXIFS,
                  CalcEngineFunction.MEDIAN, CalcEngineFunction.MIN,
                  CalcEngineFunction.MINA, CalcEngineFunction.MINIFS,
                  CalcEngineFunction.MODE_MULT, CalcEngineFunction.MODE_SNGL,
                  CalcEngineFunction.NEGBINOM_DIST, CalcEngineFunction.NORM_DIST,
                  CalcEngineFunction.NORM_INV, CalcEngineFunction.NORM_S_DIST,
                  CalcEngineFunction.NORM_S_INV, CalcEngineFunction.PEARSON,
                  CalcEngineFunction.PERCENTILE_EXC, CalcEngineFunction.PERCENTILE_INC,
                  CalcEngineFunction.PERCENTRANK_EXC, CalcEngineFunction.PERCENTRANK_INC,
                  CalcEngineFunction.PERMUT, CalcEngineFunction.PERMUTATIONA,
                  CalcEngineFunction.PHI, CalcEngineFunction.POISSON_DIST,
                  CalcEngineFunction.PROB, CalcEngineFunction.QUARTILE_EXC,
                  CalcEngineFunction.QUARTILE_INC, CalcEngineFunction.RANK_AVG,
                  CalcEngineFunction.RANK_EQ, CalcEngineFunction.RSQ,
                  CalcEngineFunction.SKEW, CalcEngineFunction.SKEW_P,
                  CalcEngineFunction.SLOPE, CalcEngineFunction.SMALL,
                  CalcEngineFunction.STANDARDIZE, CalcEngineFunction.STDEV_P,
                  CalcEngineFunction.STDEV_S, CalcEngineFunction.STDEVA,
                  CalcEngineFunction.STDEVPA, CalcEngineFunction.STEYX,
                  CalcEngineFunction.T_DIST, CalcEngineFunction.T_DIST_2T,
                  CalcEngineFunction.T_DIST_RT, CalcEngineFunction.T_INV,
                  CalcEngineFunction.T_INV_2T, CalcEngineFunction.T_TEST,
                  CalcEngineFunction.TREND, CalcEngineFunction.TRIMMEAN,
                  CalcEngineFunction.VAR_P, CalcEngineFunction.VAR_S,
                  CalcEngineFunction.VARA, CalcEngineFunction.VARPA,
                  CalcEngineFunction.WEIBULL_DIST, CalcEngineFunction.Z_TEST ],
                [ CalcEngineFunction.BESSELI, CalcEngineFunction.BESSELJ,
                  CalcEngineFunction.BESSELK, CalcEngineFunction.BESSELY,
                  CalcEngineFunction.BIN2DEC, CalcEngineFunction.BIN2HEX,
                  CalcEngineFunction.BIN2OCT, CalcEngineFunction.BITAND,
                  CalcEngineFunction.BITLSHIFT, CalcEngineFunction.BITOR,
                  CalcEngineFunction.BITRSHIFT, CalcEngineFunction.BITXOR,
                  CalcEngineFunction.COMPLEX, CalcEngineFunction.CONVERT,
                  CalcEngineFunction.DEC2BIN, CalcEngineFunction.DEC2HEX,
                  CalcEngineFunction.DEC2OCT, CalcEngineFunction.DELTA,
                  CalcEngineFunction.ERF, CalcEngineFunction.ERF_PRECISE,
                  CalcEngineFunction.ERFC, CalcEngineFunction.ERFC_PRECISE,
                  CalcEngineFunction.GESTEP, CalcEngineFunction.HEX2BIN,
                  CalcEngineFunction.HEX2DEC, CalcEngineFunction.HEX2OCT,
                  CalcEngineFunction.IMABS, CalcEngineFunction.IMAGINARY,
                  CalcEngineFunction.IMARGUMENT, CalcEngineFunction.IMCONJUGATE,
                  CalcEngineFunction.IMCOS, CalcEngineFunction.IMCOSH,
                  CalcEngineFunction.IMCOT, CalcEngineFunction.IMCSC,
                  CalcEngineFunction.IMCSCH, CalcEngineFunction.IMDIV,
                  CalcEngineFunction.IMEXP, CalcEngineFunction.IMLN,
                  CalcEngineFunction.IMLOG10, CalcEngineFunction.IMLOG2,
                  CalcEngineFunction.IMPOWER, CalcEngineFunction.IMPRODUCT,
                  CalcEngineFunction.IMREAL, CalcEngineFunction.IMSECH,
                  CalcEngineFunction.IMSIN, CalcEngineFunction.IMSINH,
                  CalcEngineFunction.IMSQRT, CalcEngineFunction.IMSUB,
                  CalcEngineFunction.IMSUM, CalcEngineFunction.IMTAN,
                  CalcEngineFunction.OCT2BIN, CalcEngineFunction.OCT2DEC,
                  CalcEngineFunction.OCT2HEX ],
                [ CalcEngineFunction.CELL, CalcEngineFunction.ERROR_TYPE,
                  CalcEngineFunction.INFO, CalcEngineFunction.ISBLANK,
                  CalcEngineFunction.ISERR, CalcEngineFunction.ISERROR,
                  CalcEngineFunction.ISEVEN, CalcEngineFunction.ISFORMULA,
                  CalcEngineFunction.ISLOGICAL, CalcEngineFunction.ISNA,
                  CalcEngineFunction.ISNONTEXT, CalcEngineFunction.ISNUMBER,
                  CalcEngineFunction.ISODD, CalcEngineFunction.ISOMITTED,
                  CalcEngineFunction.ISREF, CalcEngineFunction.ISTEXT,
                  CalcEngineFunction.N, CalcEngineFunction.NA,
                  CalcEngineFunction.SHEET, CalcEngineFunction.SHEETS,
                  CalcEngineFunction.TYPE],
                [ CalcEngineFunction.BETADIST, CalcEngineFunction.BETAINV,
                  CalcEngineFunction.BINOMDIST, CalcEngineFunction.CEILING,
                  CalcEngineFunction.CHIDIST, CalcEngineFunction.CHIINV,
                  CalcEngineFunction.CHITEST, CalcEngineFunction.CONCATENATE,
                  CalcEngineFunction.CONFIDENCE, CalcEngineFunction.COVAR,
                  CalcEngineFunction.CRITBINOM, CalcEngineFunction.EXPONDIST,
                  CalcEngineFunction.FDIST, CalcEngineFunction.FINV,
                  CalcEngineFunction.FLOOR, CalcEngineFunction.FORECAST,
                  CalcEngineFunction.FTEST, CalcEngineFunction.GAMMADIST,
                  CalcEngineFunction.GAMMAINV, CalcEngineFunction.HYPGEOMDIST,
                  CalcEngineFunction.LOGINV, CalcEngineFunction.LOGNORMDIST,
                  CalcEngineFunction.MODE, CalcEngineFunction.NEGBINOMDIST,
                  CalcEngineFunction.NORMDIST, CalcEngineFunction.NORMINV,
                  CalcEngineFunction.PERCENTILE, CalcEngineFunction.PERCENTRANK,
                  CalcEngineFunction.POISSON, CalcEngineFunction.QUARTILE,
                  CalcEngineFunction.RANK, CalcEngineFunction.STDEV,
                  CalcEngineFunction.STDEVP, CalcEngineFunction.TDIST,
                  CalcEngineFunction.TINV, CalcEngineFunction.TTEST,
                  CalcEngineFunction.VAR, CalcEngineFunction.VARP,
                  CalcEngineFunction.WEIBULL, CalcEngineFunction.ZTEST],
                [ CalcEngineFunction.ENCODEURL, CalcEngineFunction.FILTERXML,
                  CalcEngineFunction.IMAGE, CalcEngineFunction.WEBSERVICE ]
            ];
            RibbonMenu ribbonMenuMoreFunctions = new RibbonMenu(
                "MoreFunctions");
            CreateFunctionGalleries(name1, category1, function1,
                ribbonMenuMoreFunctions.Items);
            ribbonGroupFunctionLibrary.Add(ribbonMenuMoreFunctions);

            tab.Groups.Add(ribbonGroupFunctionLibrary);

            return ribbonGroupFunctionLibrary;
        }
    }
}
