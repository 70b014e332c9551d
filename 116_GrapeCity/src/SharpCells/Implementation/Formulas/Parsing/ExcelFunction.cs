/*
 * Builds a static catalogue of spreadsheet function signatures and looks entries up by name or by
 * function number while formulas are parsed. Each public static readonly field pairs an
 * ExcelFunctionNumber, an upper-case name and an array of ParameterDescription entries, plus a
 * flag that chooses between fixed- and variable-argument tokens. The static constructor runs after
 * every field initializer and passes each entry to AddFunction, which fills one dictionary keyed
 * by number and one keyed by name. Callers resolve a function through either GetExcelFunction
 * overload, then call CreateToken to get a token carrying its number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas.Parsing
{
    #region class ExcelFunction

    /// <summary>
    /// Both constructors are private, so the only instances are the static readonly fields declared
    /// below. Every lookup hands back one of these shared objects, and a change to a field on one
    /// of them is seen by every caller.
    /// </summary>
    internal class ExcelFunction
    {
        /// <summary>
        /// Name-to-function map filled by AddFunction. It uses the default string comparer, so keys
        /// match ordinally and case-sensitively: "SUM" finds the SUM entry, while "sum" or "Sum"
        /// finds nothing. When two entries share a name, only the first one registered is kept
        /// here.
        /// </summary>
        private static readonly IDictionary<string, ExcelFunction> _functions = new Dictionary<string, ExcelFunction>();
        /// <summary>
        /// Dictionary keyed by ExcelFunctionNumber, which AddFunction fills with every registered
        /// entry. Each registration overwrites the slot for its number, so if two entries ever
        /// carried the same number the later one would win. The name map follows the opposite rule.
        /// </summary>
        private static readonly IDictionary<ExcelFunctionNumber, ExcelFunction> _functionsList = new Dictionary<ExcelFunctionNumber, ExcelFunction>();


        /// <summary>
        /// Identifies the function to token consumers. CreateToken copies only this value into the
        /// token it builds, and AddFunction uses it as the key in the number map.
        /// </summary>
        private ExcelFunctionNumber functionNumber;
        /// <summary>
        /// Upper-case spreadsheet name used as the key in the name map. Some names contain a dot,
        /// such as ERROR.TYPE and REGISTER.ID, and two entries share ABS.
        /// </summary>
        private string name;
        /// <summary>
        /// Descriptors in call order. Each one is built from a parameter name, a boolean (called
        /// the first flag in these comments), a TokenClass and, on the last descriptor of some
        /// entries, a second boolean set to true (called the trailing flag). This array is exposed
        /// only as a copy through ParameterDescriptions.
        /// </summary>
        private ParameterDescription[] parameterDescriptions;
        /// <summary>
        /// Chooses the token type in CreateToken: true yields FixedArgumentsFunctionToken and false
        /// yields VariableArgumentsFunctionToken. The three-argument constructor sets it to true,
        /// so only entries that pass false explicitly get variable tokens. It is a public field, so
        /// its value at the moment CreateToken runs is what counts.
        /// </summary>
        public bool fixedArguments;

        /// <summary>
        /// Registered before AbsRef, so this Value-class entry is what the name lookup returns for
        /// ABS. It is built with the three-argument constructor, so CreateToken gives it a
        /// fixed-argument token.
        /// </summary>
        public static readonly ExcelFunction Abs = new ExcelFunction(ExcelFunctionNumber.Abs, "ABS", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)});
        /// <summary>
        /// Has the same ABS name as Abs, but a separate number and a Reference-class parameter.
        /// AddFunction keeps Abs under the name, so this entry can be found only through its number
        /// or through this field.
        /// </summary>
        public static readonly ExcelFunction AbsRef = new ExcelFunction(ExcelFunctionNumber.Absref, "ABS", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Reference)});
        /// <summary>
        /// One Value descriptor with the first flag true, built with the three-argument
        /// constructor. The other trigonometric entries (ACOSH, ASIN, ASINH, ATAN, ATANH, COS,
        /// COSH, SIN, SINH, TAN, TANH) share this exact shape.
        /// </summary>
        public static readonly ExcelFunction Acos = new ExcelFunction(ExcelFunctionNumber.Acos, "ACOS", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)});
        public static readonly ExcelFunction Acosh = new ExcelFunction(ExcelFunctionNumber.Acosh, "ACOSH", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)});
        /// <summary>
        /// Two leading descriptors have the first flag true and three trailing ones have it false.
        /// Passing false as the last constructor argument makes CreateToken return a
        /// VariableArgumentsFunctionToken for ADDRESS.
        /// </summary>
        public static readonly ExcelFunction Address = new ExcelFunction(ExcelFunctionNumber.Address, "ADDRESS", new ParameterDescription[] {
                new ParameterDescription("row_num", true, TokenClass.Value),
                new ParameterDescription("column_num", true, TokenClass.Value),
                new ParameterDescription("abs_num", false, TokenClass.Value),
                new ParameterDescription("a1", false, TokenClass.Value),
                new ParameterDescription("sheet_text", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// The last descriptor is built with the four-argument ParameterDescription constructor and
        /// a trailing flag of true. Every entry in this table that does so also passes false for
        /// fixedArguments, so all of them, AND included, get variable-argument tokens.
        /// </summary>
        public static readonly ExcelFunction And = new ExcelFunction(ExcelFunctionNumber.And, "AND", new ParameterDescription[] {
                new ParameterDescription("logical1", true, TokenClass.Value),
                new ParameterDescription("logical", false, TokenClass.Value, true),
            }, false);
        /// <summary>
        /// Takes a Reference-class parameter where ABS takes a Value. Built with the three-argument
        /// constructor, so its token is fixed.
        /// </summary>
        public static readonly ExcelFunction Areas = new ExcelFunction(ExcelFunctionNumber.Areas, "AREAS", new ParameterDescription[] {
                new ParameterDescription("reference", true, TokenClass.Reference)
            });
        public static readonly ExcelFunction Asin = new ExcelFunction(ExcelFunctionNumber.Asin, "ASIN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Asinh = new ExcelFunction(ExcelFunctionNumber.Asinh, "ASINH", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Atan = new ExcelFunction(ExcelFunctionNumber.Atan, "ATAN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Two Value descriptors, both with the first flag true, and no explicit fixedArguments
        /// argument, so the token is fixed. ParameterDescriptions returns them in this order.
        /// </summary>
        public static readonly ExcelFunction Atan2 = new ExcelFunction(ExcelFunctionNumber.Atan2, "ATAN2", new ParameterDescription[] {
                new ParameterDescription("x_number", true, TokenClass.Value),
                new ParameterDescription("y_number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Atanh = new ExcelFunction(ExcelFunctionNumber.Atanh, "ATANH", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Same shape as AVERAGE, MAX, MIN, SUM and the other aggregate entries: one leading Value
        /// descriptor with the first flag true, then one with it false and the trailing flag true,
        /// built with fixedArguments false.
        /// </summary>
        public static readonly ExcelFunction Avedev = new ExcelFunction(ExcelFunctionNumber.Avedev, "AVEDEV", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Average = new ExcelFunction(ExcelFunctionNumber.Average, "AVERAGE", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Three leading descriptors have the first flag true and two trailing ones have it false,
        /// built with fixedArguments false. BETAINV repeats this layout with probability in place
        /// of value.
        /// </summary>
        public static readonly ExcelFunction Betadist = new ExcelFunction(ExcelFunctionNumber.Betadist, "BETADIST", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("alpha", true, TokenClass.Value),
                new ParameterDescription("beta", true, TokenClass.Value),
                new ParameterDescription("lbound", false, TokenClass.Value),
                new ParameterDescription("ubound", false, TokenClass.Value)
        }, false);
        public static readonly ExcelFunction Betainv = new ExcelFunction(ExcelFunctionNumber.Betainv, "BETAINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("alpha", true, TokenClass.Value),
                new ParameterDescription("beta", true, TokenClass.Value),
                new ParameterDescription("lbound", false, TokenClass.Value),
                new ParameterDescription("ubound", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// All four descriptors carry the first flag true and none has a trailing flag. The
        /// three-argument constructor applies, so BINOMDIST gets a fixed token.
        /// </summary>
        public static readonly ExcelFunction Binomdist = new ExcelFunction(ExcelFunctionNumber.Binomdist, "BINOMDIST", new ParameterDescription[] {
                new ParameterDescription("number_s", true, TokenClass.Value),
                new ParameterDescription("trials", true, TokenClass.Value),
                new ParameterDescription("probability_s", true, TokenClass.Value),
                new ParameterDescription("cumulative", true, TokenClass.Value)
            });
        /// <summary>
        /// One leading Value descriptor followed by one with the trailing flag set, so it gets a
        /// variable token like the aggregate entries.
        /// </summary>
        public static readonly ExcelFunction Call = new ExcelFunction(ExcelFunctionNumber.Call, "CALL", new ParameterDescription[] {
                new ParameterDescription("registr_id", true, TokenClass.Value),
                new ParameterDescription("argument", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Both descriptors are flagged true and the token is fixed. FLOOR has the same layout and
        /// differs only in its number and name.
        /// </summary>
        public static readonly ExcelFunction Ceiling = new ExcelFunction(ExcelFunctionNumber.Ceiling, "CEILING", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("sinificance", true, TokenClass.Value)
            });
        /// <summary>
        /// The second descriptor is of Reference class with the first flag false, and the explicit
        /// false argument makes the token variable.
        /// </summary>
        public static readonly ExcelFunction Cell = new ExcelFunction(ExcelFunctionNumber.Cell, "CELL", new ParameterDescription[] {
                new ParameterDescription("info_type", true, TokenClass.Value),
                new ParameterDescription("referece", false, TokenClass.Reference)
            }, false);
        /// <summary>
        /// One Value descriptor and a fixed token. CODE, CLEAN, LEN, LOWER, UPPER, PROPER and TRIM
        /// share this shape.
        /// </summary>
        public static readonly ExcelFunction Char = new ExcelFunction(ExcelFunctionNumber.Char, "CHAR", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Two Value descriptors, both flagged true, with a fixed token. CHIINV has the same
        /// layout.
        /// </summary>
        public static readonly ExcelFunction Chidist = new ExcelFunction(ExcelFunctionNumber.Chidist, "CHIDIST", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("degree", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Chiinv = new ExcelFunction(ExcelFunctionNumber.Chiinv, "CHIINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("degree", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Chitest = new ExcelFunction(ExcelFunctionNumber.Chitest, "CHITEST", new ParameterDescription[] {
                new ParameterDescription("actual_range", true, TokenClass.Value),
                new ParameterDescription("expected_range", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Clean = new ExcelFunction(ExcelFunctionNumber.Clean, "CLEAN", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Code = new ExcelFunction(ExcelFunctionNumber.Code, "CODE", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        /// <summary>
        /// Its only descriptor is a Reference with the first flag true, yet the entry passes false
        /// and so gets a variable token. ROW has the flag false instead.
        /// </summary>
        public static readonly ExcelFunction Column = new ExcelFunction(ExcelFunctionNumber.Column, "COLUMN", new ParameterDescription[] {
                new ParameterDescription("reference", true, TokenClass.Reference)
            }, false);
        /// <summary>
        /// Declares its parameter as TokenClass.Array, while COLUMN uses TokenClass.Reference. The
        /// fixed token comes from the three-argument constructor.
        /// </summary>
        public static readonly ExcelFunction Columns = new ExcelFunction(ExcelFunctionNumber.Columns, "COLUMNS", new ParameterDescription[] {
                new ParameterDescription("reference", true, TokenClass.Array)
            });
        /// <summary>
        /// Two Value descriptors, both flagged true, with a fixed token. PERMUT has the identical
        /// layout.
        /// </summary>
        public static readonly ExcelFunction Combin = new ExcelFunction(ExcelFunctionNumber.Combin, "COMBIN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("number_chosen", true, TokenClass.Value)
            });
        /// <summary>
        /// Both descriptors have the first flag true, and the second also carries the trailing
        /// flag. With fixedArguments false the token is variable. DEVSQ uses the same combination.
        /// </summary>
        public static readonly ExcelFunction Concatenate = new ExcelFunction(ExcelFunctionNumber.Concatenate, "CONCATENATE", new ParameterDescription[] {
                new ParameterDescription("text1", true, TokenClass.Value),
                new ParameterDescription("text", true, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Three Value descriptors, all flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Confidence = new ExcelFunction(ExcelFunctionNumber.Confidence, "CONFIDENCE", new ParameterDescription[] {
                new ParameterDescription("alpha", true, TokenClass.Value),
                new ParameterDescription("standard_dev", true, TokenClass.Value),
                new ParameterDescription("size", true, TokenClass.Value)
            });
        /// <summary>
        /// Both parameters use TokenClass.Array. COVAR, PEARSON, FTEST, RSQ, SLOPE, STEYX, MMULT
        /// and the three SUMX entries share this layout of two flagged Arrays with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Correl = new ExcelFunction(ExcelFunctionNumber.Correl, "CORREL", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Cos = new ExcelFunction(ExcelFunctionNumber.Cos, "COS", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Cosh = new ExcelFunction(ExcelFunctionNumber.Cosh, "COSH", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// COUNT and COUNTA share the aggregate shape, with value-named descriptors and variable
        /// tokens.
        /// </summary>
        public static readonly ExcelFunction Count = new ExcelFunction(ExcelFunctionNumber.Count, "COUNT", new ParameterDescription[] {
                new ParameterDescription("value1", true, TokenClass.Value),
                new ParameterDescription("value", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Counta = new ExcelFunction(ExcelFunctionNumber.Counta, "COUNTA", new ParameterDescription[] {
                new ParameterDescription("value1", true, TokenClass.Value),
                new ParameterDescription("value", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// One Value descriptor named range, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Countblank = new ExcelFunction(ExcelFunctionNumber.Countblank, "COUNTBLANK", new ParameterDescription[] {
                new ParameterDescription("range", true, TokenClass.Value)
            });
        /// <summary>
        /// Two Value descriptors flagged true and a fixed token. SUMIF adds a third descriptor
        /// flagged false and switches to a variable token.
        /// </summary>
        public static readonly ExcelFunction Countif = new ExcelFunction(ExcelFunctionNumber.Countif, "COUNTIF", new ParameterDescription[] {
                new ParameterDescription("range", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Covar = new ExcelFunction(ExcelFunctionNumber.Covar, "COVAR", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array)
            });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Critbinom = new ExcelFunction(ExcelFunctionNumber.Critbinom, "CRITBINOM", new ParameterDescription[] {
                new ParameterDescription("trials", true, TokenClass.Value),
                new ParameterDescription("probability_s", true, TokenClass.Value),
                new ParameterDescription("alpha", true, TokenClass.Value)
            });
        /// <summary>
        /// Three descriptors flagged true, with a fixed token. TIME mirrors this with hour, minute
        /// and second.
        /// </summary>
        public static readonly ExcelFunction Date = new ExcelFunction(ExcelFunctionNumber.Date, "DATE", new ParameterDescription[] {
                new ParameterDescription("year", true, TokenClass.Value),
                new ParameterDescription("month", true, TokenClass.Value),
                new ParameterDescription("day", true, TokenClass.Value)
            });
        /// <summary>
        /// One Value descriptor and a fixed token. TIMEVALUE and VALUE share this shape.
        /// </summary>
        public static readonly ExcelFunction Datevalue = new ExcelFunction(ExcelFunctionNumber.Datevalue, "DATEVALUE", new ParameterDescription[] {
                new ParameterDescription("data_text", true, TokenClass.Value)
            });
        /// <summary>
        /// Three Value descriptors, all flagged true, with a fixed token. DGET, DMAX, DMIN,
        /// DPRODUCT, DSTDEV, DSTDEVP, DSUM, DVAR and DVARP repeat this exact layout. Only DCOUNT
        /// and DCOUNTA differ.
        /// </summary>
        public static readonly ExcelFunction Daverage = new ExcelFunction(ExcelFunctionNumber.Daverage, "DAVERAGE", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        /// <summary>
        /// One Value descriptor and a fixed token. HOUR, MINUTE, SECOND, MONTH and YEAR share this
        /// shape.
        /// </summary>
        public static readonly ExcelFunction Day = new ExcelFunction(ExcelFunctionNumber.Day, "DAY", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value)
            });
        /// <summary>
        /// Two descriptors flagged true and a third flagged false, with an explicit false that
        /// selects a variable token.
        /// </summary>
        public static readonly ExcelFunction Days360 = new ExcelFunction(ExcelFunctionNumber.Days360, "DAYS360", new ParameterDescription[] {
                new ParameterDescription("start_day", true, TokenClass.Value),
                new ParameterDescription("end_day", true, TokenClass.Value),
                new ParameterDescription("method", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Four descriptors flagged true and one trailing descriptor flagged false, with a variable
        /// token.
        /// </summary>
        public static readonly ExcelFunction Db = new ExcelFunction(ExcelFunctionNumber.Db, "DB", new ParameterDescription[] {
                new ParameterDescription("cost", true, TokenClass.Value),
                new ParameterDescription("salvage", true, TokenClass.Value),
                new ParameterDescription("life", true, TokenClass.Value),
                new ParameterDescription("period", true, TokenClass.Value),
                new ParameterDescription("month", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// The middle descriptor has the first flag false, but the entry uses the three-argument
        /// constructor, so its token stays fixed. CreateToken reads only FixedArguments, never the
        /// descriptor flags. DCOUNTA is built the same way.
        /// </summary>
        public static readonly ExcelFunction Dcount = new ExcelFunction(ExcelFunctionNumber.Dcount, "DCOUNT", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", false, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dcounta = new ExcelFunction(ExcelFunctionNumber.Dcounta, "DCOUNTA", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", false, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        /// <summary>
        /// Three descriptors flagged true and two flagged false, with a variable token. DB shares
        /// the first three names but flags four descriptors.
        /// </summary>
        public static readonly ExcelFunction Ddb = new ExcelFunction(ExcelFunctionNumber.Ddb, "DDB", new ParameterDescription[] {
                new ParameterDescription("cost", true, TokenClass.Value),
                new ParameterDescription("salvage", true, TokenClass.Value),
                new ParameterDescription("life", true, TokenClass.Value),
                new ParameterDescription("period", false, TokenClass.Value),
                new ParameterDescription("factor", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// One Value descriptor and a fixed token. RADIANS has the same shape.
        /// </summary>
        public static readonly ExcelFunction Degrees = new ExcelFunction(ExcelFunctionNumber.Degrees, "DEGREES", new ParameterDescription[] {
                new ParameterDescription("angle", true, TokenClass.Value)
            });
        /// <summary>
        /// Like CONCATENATE, both descriptors are flagged true and the last also carries the
        /// trailing flag, which gives a variable token.
        /// </summary>
        public static readonly ExcelFunction Devsq = new ExcelFunction(ExcelFunctionNumber.Devsq, "DEVSQ", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", true, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Dget = new ExcelFunction(ExcelFunctionNumber.Dget, "DGET", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dmax = new ExcelFunction(ExcelFunctionNumber.Dmax, "DMAX", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dmin = new ExcelFunction(ExcelFunctionNumber.Dmin, "DMIN", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        /// <summary>
        /// A Value descriptor flagged true, then one flagged false. The explicit false selects a
        /// variable token.
        /// </summary>
        public static readonly ExcelFunction Dollar = new ExcelFunction(ExcelFunctionNumber.Dollar, "DOLLAR", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("decimals", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Dproduct = new ExcelFunction(ExcelFunctionNumber.Dproduct, "DPRODUCT", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dstdev = new ExcelFunction(ExcelFunctionNumber.Dstdev, "DSTDEV", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dstdevp = new ExcelFunction(ExcelFunctionNumber.Dstdevp, "DSTDEVP", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dsum = new ExcelFunction(ExcelFunctionNumber.Dsum, "DSUM", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dvar = new ExcelFunction(ExcelFunctionNumber.Dvar, "DVAR", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Dvarp = new ExcelFunction(ExcelFunctionNumber.Dvarp, "DVARP", new ParameterDescription[] {
                new ParameterDescription("data_base", true, TokenClass.Value),
                new ParameterDescription("field", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value)
            });
        /// <summary>
        /// This dotted name cannot be formed from the enum identifier. That is why
        /// GetExcelFunction(ExcelFunctionNumber) maps ErrorType to this literal when it falls back
        /// to building a name.
        /// </summary>
        public static readonly ExcelFunction ErrorType = new ExcelFunction(ExcelFunctionNumber.ErrorType, "ERROR.TYPE", new ParameterDescription[] {
                new ParameterDescription("err_type", true, TokenClass.Value)
            });
        /// <summary>
        /// One Value descriptor and a fixed token. ODD, INT, SIGN, SQRT, EXP, FACT, LOG10 and
        /// GAMMALN share this shape.
        /// </summary>
        public static readonly ExcelFunction Even = new ExcelFunction(ExcelFunctionNumber.Even, "EVEN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Holds two descriptors with the same name. Nothing in this class keys descriptors by
        /// name, so the repeat affects neither registration nor lookup.
        /// </summary>
        public static readonly ExcelFunction Exact = new ExcelFunction(ExcelFunctionNumber.Exact, "EXACT", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value),
                new ParameterDescription("text", true, TokenClass.Value),
            });
        public static readonly ExcelFunction Exp = new ExcelFunction(ExcelFunctionNumber.Exp, "EXP", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Three Value descriptors, all flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Expondist = new ExcelFunction(ExcelFunctionNumber.Expondist, "EXPONDIST", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("lambda", true, TokenClass.Value),
                new ParameterDescription("cumulative", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Fact = new ExcelFunction(ExcelFunctionNumber.Fact, "FACT", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Uses an empty descriptor array rather than null, so ParameterDescriptions clones it into
        /// a zero-length array. NA, NOW, PI, RAND, TODAY and TRUE are built the same way, all with
        /// fixed tokens.
        /// </summary>
        public static readonly ExcelFunction False = new ExcelFunction(ExcelFunctionNumber.False, "FALSE", new ParameterDescription[] { });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token. FINV repeats this layout.
        /// </summary>
        public static readonly ExcelFunction Fdist = new ExcelFunction(ExcelFunctionNumber.Fdist, "FDIST", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("degrees1", true, TokenClass.Value),
                new ParameterDescription("degrees2", true, TokenClass.Value)
            });
        /// <summary>
        /// Two descriptors flagged true and one flagged false, with a variable token. SEARCH has
        /// the same layout.
        /// </summary>
        public static readonly ExcelFunction Find = new ExcelFunction(ExcelFunctionNumber.Find, "FIND", new ParameterDescription[] {
                new ParameterDescription("find_text", true, TokenClass.Value),
                new ParameterDescription("withing_text", true, TokenClass.Value),
                new ParameterDescription("start_num", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Finv = new ExcelFunction(ExcelFunctionNumber.Finv, "FINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("degrees1", true, TokenClass.Value),
                new ParameterDescription("degrees2", true, TokenClass.Value)
            });
        /// <summary>
        /// One Value descriptor and a fixed token. FISHERINV is identical apart from its number and
        /// name.
        /// </summary>
        public static readonly ExcelFunction Fisher = new ExcelFunction(ExcelFunctionNumber.Fisher, "FISHER", new ParameterDescription[] {
                new ParameterDescription("numer", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Fisherinv = new ExcelFunction(ExcelFunctionNumber.Fisherinv, "FISHERINV", new ParameterDescription[] {
                new ParameterDescription("numer", true, TokenClass.Value)
            });
        /// <summary>
        /// One descriptor flagged true and two flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Fixed = new ExcelFunction(ExcelFunctionNumber.Fixed, "FIXED", new ParameterDescription[] {
                new ParameterDescription("numer", true, TokenClass.Value),
                new ParameterDescription("decimals", false, TokenClass.Value),
                new ParameterDescription("no_commas", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Floor = new ExcelFunction(ExcelFunctionNumber.Floor, "FLOOR", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("significance", true, TokenClass.Value)
            });
        /// <summary>
        /// A Value descriptor followed by two Array descriptors, all flagged true, with a fixed
        /// token.
        /// </summary>
        public static readonly ExcelFunction Forecast = new ExcelFunction(ExcelFunctionNumber.Forecast, "FORECAST", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", true, TokenClass.Array)
            });
        /// <summary>
        /// Two Array descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Frequency = new ExcelFunction(ExcelFunctionNumber.Frequency, "FREQUENCY", new ParameterDescription[] {
                new ParameterDescription("data", true, TokenClass.Array),
                new ParameterDescription("bins", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Ftest = new ExcelFunction(ExcelFunctionNumber.Ftest, "FTEST", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array)
            });
        /// <summary>
        /// Two descriptors flagged true and three flagged false, with a variable token. PV has the
        /// same layout.
        /// </summary>
        public static readonly ExcelFunction Fv = new ExcelFunction(ExcelFunctionNumber.Fv, "FV", new ParameterDescription[] {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("nper", true, TokenClass.Value),
                new ParameterDescription("pmt", false, TokenClass.Value),
                new ParameterDescription("pv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Four Value descriptors flagged true, with a fixed token. WEIBULL has the same layout.
        /// </summary>
        public static readonly ExcelFunction Gammadist = new ExcelFunction(ExcelFunctionNumber.Gammadist, "GAMMADIST", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("alpha", true, TokenClass.Value),
                new ParameterDescription("beta", true, TokenClass.Value),
                new ParameterDescription("cumulative", true, TokenClass.Value)
            });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Gammainv = new ExcelFunction(ExcelFunctionNumber.Gammainv, "GAMMAINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("alpha", true, TokenClass.Value),
                new ParameterDescription("beta", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Gammaln = new ExcelFunction(ExcelFunctionNumber.Gammaln, "GAMMALN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Geomean = new ExcelFunction(ExcelFunctionNumber.Geomean, "GEOMEAN", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// An Array descriptor flagged true, two Array descriptors flagged false and a final Value
        /// flagged false, with a variable token. TREND repeats this layout.
        /// </summary>
        public static readonly ExcelFunction Growth = new ExcelFunction(ExcelFunctionNumber.Growth, "GROWTH", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", false, TokenClass.Array),
                new ParameterDescription("new_x", false, TokenClass.Array),
                new ParameterDescription("const", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Harmean = new ExcelFunction(ExcelFunctionNumber.Harmean, "HARMEAN", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Value, Array, Value and Value descriptors, the last one flagged false, with a variable
        /// token. VLOOKUP is built identically.
        /// </summary>
        public static readonly ExcelFunction Hlookup = new ExcelFunction(ExcelFunctionNumber.Hlookup, "HLOOKUP", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("index", true, TokenClass.Value),
                new ParameterDescription("range", false, TokenClass.Value),
            }, false);
        public static readonly ExcelFunction Hour = new ExcelFunction(ExcelFunctionNumber.Hour, "HOUR", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value)
            });
        /// <summary>
        /// Four Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Hypgeomdist = new ExcelFunction(ExcelFunctionNumber.Hypgeomdist, "HYPGEOMDIST", new ParameterDescription[] {
                new ParameterDescription("sample_s", true, TokenClass.Value),
                new ParameterDescription("number_sample", true, TokenClass.Value),
                new ParameterDescription("population_s", true, TokenClass.Value),
                new ParameterDescription("number_population", true, TokenClass.Value)
            });
        /// <summary>
        /// An Array descriptor flagged true followed by two Value descriptors flagged false, with a
        /// variable token.
        /// </summary>
        public static readonly ExcelFunction Index = new ExcelFunction(ExcelFunctionNumber.Index, "INDEX", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("row_num", false, TokenClass.Value),
                new ParameterDescription("col_num", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// The first descriptor is of Reference class and flagged true. The second is a Value
        /// flagged false. The token is variable.
        /// </summary>
        public static readonly ExcelFunction Indirect = new ExcelFunction(ExcelFunctionNumber.Indirect, "INDIRECT", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Reference),
                new ParameterDescription("a1", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Info = new ExcelFunction(ExcelFunctionNumber.Info, "INFO", new ParameterDescription[] {
                new ParameterDescription("type_text", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Int = new ExcelFunction(ExcelFunctionNumber.Int, "INT", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// One Array flagged true and one flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Intercept = new ExcelFunction(ExcelFunctionNumber.Intercept, "INTERCEPT", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", false, TokenClass.Array)
            }, false);
        /// <summary>
        /// Four Value descriptors flagged true, then two flagged false, with a variable token. PPMT
        /// follows the same six-descriptor pattern.
        /// </summary>
        public static readonly ExcelFunction Ipmt = new ExcelFunction(ExcelFunctionNumber.Ipmt, "IPMT", new ParameterDescription[] {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("nper", true, TokenClass.Value),
                new ParameterDescription("pmt", true, TokenClass.Value),
                new ParameterDescription("pv", true, TokenClass.Value),
                new ParameterDescription("fv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// A Value flagged true, then a Value flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Irr = new ExcelFunction(ExcelFunctionNumber.Irr, "IRR", new ParameterDescription[] {
                new ParameterDescription("values", true, TokenClass.Value),
                new ParameterDescription("guess", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// One Value descriptor and a fixed token. The other IS entries through ISTEXT share this
        /// shape.
        /// </summary>
        public static readonly ExcelFunction Isblank = new ExcelFunction(ExcelFunctionNumber.Isblank, "ISBLANK", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Iserr = new ExcelFunction(ExcelFunctionNumber.Iserr, "ISERR", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Iserror = new ExcelFunction(ExcelFunctionNumber.Iserror, "ISERROR", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Islogical = new ExcelFunction(ExcelFunctionNumber.Islogical, "ISLOGICAL", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Isna = new ExcelFunction(ExcelFunctionNumber.Isna, "ISNA", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Isnontext = new ExcelFunction(ExcelFunctionNumber.Isnontext, "ISNONTEXT", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Isnumber = new ExcelFunction(ExcelFunctionNumber.Isnumber, "ISNUMBER", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Isref = new ExcelFunction(ExcelFunctionNumber.Isref, "ISREF", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Istext = new ExcelFunction(ExcelFunctionNumber.Istext, "ISTEXT", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        /// <summary>
        /// Aggregate shape: one leading descriptor flagged true and one flagged false with the
        /// trailing flag, giving a variable token.
        /// </summary>
        public static readonly ExcelFunction Kurt = new ExcelFunction(ExcelFunctionNumber.Kurt, "KURT", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// An Array descriptor, then a Value, both flagged true, with a fixed token. SMALL,
        /// PERCENTILE, QUARTILE and TRIMMEAN repeat this layout.
        /// </summary>
        public static readonly ExcelFunction Large = new ExcelFunction(ExcelFunctionNumber.Large, "LARGE", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("k", true, TokenClass.Value)
            });
        /// <summary>
        /// The text descriptor is flagged true and the count descriptor false, with a variable
        /// token. RIGHT is built identically, whereas MID flags all three of its descriptors and
        /// keeps a fixed token.
        /// </summary>
        public static readonly ExcelFunction Left = new ExcelFunction(ExcelFunctionNumber.Left, "LEFT", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value),
                new ParameterDescription("num_chars", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Len = new ExcelFunction(ExcelFunctionNumber.Len, "LEN", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        /// <summary>
        /// An Array flagged true, then an Array and two Values flagged false, with a variable
        /// token. LOGEST has the same layout.
        /// </summary>
        public static readonly ExcelFunction Linest = new ExcelFunction(ExcelFunctionNumber.Linest, "LINEST", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", false, TokenClass.Array),
                new ParameterDescription("const", false, TokenClass.Value),
                new ParameterDescription("stats", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// A Value flagged true, then a Value flagged false, with a variable token. LOG10 takes one
        /// descriptor and has a fixed token.
        /// </summary>
        public static readonly ExcelFunction Log = new ExcelFunction(ExcelFunctionNumber.Log, "LOG", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("base", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Log10 = new ExcelFunction(ExcelFunctionNumber.Log10, "LOG10", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Logest = new ExcelFunction(ExcelFunctionNumber.Logest, "LOGEST", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", false, TokenClass.Array),
                new ParameterDescription("const", false, TokenClass.Value),
                new ParameterDescription("stats", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token. NORMINV has the same layout.
        /// </summary>
        public static readonly ExcelFunction Loginv = new ExcelFunction(ExcelFunctionNumber.Loginv, "LOGINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("mean", true, TokenClass.Value),
                new ParameterDescription("standard_dev", true, TokenClass.Value)
            });
        /// <summary>
        /// The first descriptor is flagged false while the two after it are flagged true. The
        /// three-argument constructor still gives a fixed token.
        /// </summary>
        public static readonly ExcelFunction Lognormdist = new ExcelFunction(ExcelFunctionNumber.Lognormdist, "LOGNORMDIST", new ParameterDescription[] {
                new ParameterDescription("value", false, TokenClass.Value),
                new ParameterDescription("mean", true, TokenClass.Value),
                new ParameterDescription("standard_dev", true, TokenClass.Value)
            });
        /// <summary>
        /// A Value descriptor followed by two Reference descriptors, the last one flagged false,
        /// with a variable token.
        /// </summary>
        public static readonly ExcelFunction Lookup = new ExcelFunction(ExcelFunctionNumber.Lookup, "LOOKUP", new ParameterDescription[] {
                new ParameterDescription("lookup_value", true, TokenClass.Value),
                new ParameterDescription("lookup_vector", true, TokenClass.Reference),
                new ParameterDescription("result_vector", false, TokenClass.Reference)
            }, false);
        public static readonly ExcelFunction Lower = new ExcelFunction(ExcelFunctionNumber.Lower, "LOWER", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        /// <summary>
        /// A Value, then an Array, both flagged true, then a Value flagged false, with a variable
        /// token.
        /// </summary>
        public static readonly ExcelFunction Match = new ExcelFunction(ExcelFunctionNumber.Match, "MATCH", new ParameterDescription[] {
                new ParameterDescription("lookup_value", true, TokenClass.Value),
                new ParameterDescription("lookup_array", true, TokenClass.Array),
                new ParameterDescription("match_type", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Max = new ExcelFunction(ExcelFunctionNumber.Max, "MAX", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// One Array descriptor and a fixed token. MINVERSE, TRANSPOSE and ROWS share this shape.
        /// </summary>
        public static readonly ExcelFunction Mdeterm = new ExcelFunction(ExcelFunctionNumber.Mdeterm, "MDETERM", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Median = new ExcelFunction(ExcelFunctionNumber.Median, "MEDIAN", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Three Value descriptors, all flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Mid = new ExcelFunction(ExcelFunctionNumber.Mid, "MID", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value),
                new ParameterDescription("start_num", true, TokenClass.Value),
                new ParameterDescription("num_chars", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Min = new ExcelFunction(ExcelFunctionNumber.Min, "MIN", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Minute = new ExcelFunction(ExcelFunctionNumber.Minute, "MINUTE", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Minverse = new ExcelFunction(ExcelFunctionNumber.Minverse, "MINVERSE", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array)
            });
        /// <summary>
        /// An Array flagged true, then two Values flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Mirr = new ExcelFunction(ExcelFunctionNumber.Mirr, "MIRR", new ParameterDescription[] {
                new ParameterDescription("values", true, TokenClass.Array),
                new ParameterDescription("finance_rate", true, TokenClass.Value),
                new ParameterDescription("reinvest_rate", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Mmult = new ExcelFunction(ExcelFunctionNumber.Mmult, "MMULT", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array)
            });
        /// <summary>
        /// Two Value descriptors flagged true, with a fixed token. POWER has the same layout.
        /// </summary>
        public static readonly ExcelFunction Mod = new ExcelFunction(ExcelFunctionNumber.Mod, "MOD", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("divisor", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Mode = new ExcelFunction(ExcelFunctionNumber.Mode, "MODE", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Month = new ExcelFunction(ExcelFunctionNumber.Month, "MONTH", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value)
            });
        /// <summary>
        /// Registered under the one-letter key N. A name lookup succeeds only for that exact
        /// upper-case string.
        /// </summary>
        public static readonly ExcelFunction N = new ExcelFunction(ExcelFunctionNumber.N, "N", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Na = new ExcelFunction(ExcelFunctionNumber.Na, "NA", new ParameterDescription[] { });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Negbinomdist = new ExcelFunction(ExcelFunctionNumber.Negbinomdist, "NEGBINOMDIST", new ParameterDescription[] {
                new ParameterDescription("number_f", true, TokenClass.Value),
                new ParameterDescription("number_s", true, TokenClass.Value),
                new ParameterDescription("probability_s", true, TokenClass.Value)
            });
        /// <summary>
        /// Four Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Normdist = new ExcelFunction(ExcelFunctionNumber.Normdist, "NORMDIST", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("mean", true, TokenClass.Value),
                new ParameterDescription("standard_dev", true, TokenClass.Value),
                new ParameterDescription("cumulative", true, TokenClass.Value),
            });
        public static readonly ExcelFunction Norminv = new ExcelFunction(ExcelFunctionNumber.Norminv, "NORMINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("mean", true, TokenClass.Value),
                new ParameterDescription("standard_dev", true, TokenClass.Value)
            });
        /// <summary>
        /// One Value descriptor and a fixed token. NORMSINV has the same shape.
        /// </summary>
        public static readonly ExcelFunction Normsdist = new ExcelFunction(ExcelFunctionNumber.Normsdist, "NORMSDIST", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Normsinv = new ExcelFunction(ExcelFunctionNumber.Normsinv, "NORMSINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value)
            });
        /// <summary>
        /// One Value descriptor and a fixed token, whereas AND and OR get variable tokens.
        /// </summary>
        public static readonly ExcelFunction Not = new ExcelFunction(ExcelFunctionNumber.Not, "NOT", new ParameterDescription[] {
                new ParameterDescription("logical", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Now = new ExcelFunction(ExcelFunctionNumber.Now, "NOW", new ParameterDescription[] { });
        /// <summary>
        /// The flags run true, false, true, false, false, with a variable token. RATE interleaves
        /// its flags the same way and adds a sixth descriptor flagged false.
        /// </summary>
        public static readonly ExcelFunction Nper = new ExcelFunction(ExcelFunctionNumber.Nper, "NPER", new ParameterDescription[] {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("pmt", false, TokenClass.Value),
                new ParameterDescription("pv", true, TokenClass.Value),
                new ParameterDescription("fv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value),
            }, false);
        /// <summary>
        /// Two descriptors flagged true come before the one with the trailing flag, giving a
        /// variable token.
        /// </summary>
        public static readonly ExcelFunction Npv = new ExcelFunction(ExcelFunctionNumber.Npv, "NPV", new ParameterDescription[] {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("value1", true, TokenClass.Value),
                new ParameterDescription("value", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Odd = new ExcelFunction(ExcelFunctionNumber.Odd, "ODD", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// A Reference descriptor first, then two Values flagged true and two flagged false, with a
        /// variable token.
        /// </summary>
        public static readonly ExcelFunction Offset = new ExcelFunction(ExcelFunctionNumber.Offset, "OFFSET", new ParameterDescription[] {
                new ParameterDescription("reference", true, TokenClass.Reference),
                new ParameterDescription("rows", true, TokenClass.Value),
                new ParameterDescription("cols", true, TokenClass.Value),
                new ParameterDescription("height", false, TokenClass.Value),
                new ParameterDescription("width", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Same shape as AND: one descriptor flagged true and one flagged false with the trailing
        /// flag, giving a variable token.
        /// </summary>
        public static readonly ExcelFunction Or = new ExcelFunction(ExcelFunctionNumber.Or, "OR", new ParameterDescription[] {
                new ParameterDescription("logical1", true, TokenClass.Value),
                new ParameterDescription("logical", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Pearson = new ExcelFunction(ExcelFunctionNumber.Pearson, "PEARSON", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Percentile = new ExcelFunction(ExcelFunctionNumber.Percentile, "PERCENTILE", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("k", true, TokenClass.Value)
            });
        /// <summary>
        /// An Array and a Value flagged true, then a Value flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Percentrank = new ExcelFunction(ExcelFunctionNumber.Percentrank, "PERCENTRANK", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("x", true, TokenClass.Value),
                new ParameterDescription("signficance", false, TokenClass.Value),
            }, false);
        public static readonly ExcelFunction Permut = new ExcelFunction(ExcelFunctionNumber.Permut, "PERMUT", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("number_chosen", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Pi = new ExcelFunction(ExcelFunctionNumber.Pi, "PI", new ParameterDescription[] { });
        /// <summary>
        /// Three Value descriptors flagged true and two flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Pmt = new ExcelFunction(ExcelFunctionNumber.Pmt, "PMT", new ParameterDescription[] {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("nper", true, TokenClass.Value),
                new ParameterDescription("pv", true, TokenClass.Value),
                new ParameterDescription("fv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Poisson = new ExcelFunction(ExcelFunctionNumber.Poisson, "POISSON", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("mean", true, TokenClass.Value),
                new ParameterDescription("cumulative", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Power = new ExcelFunction(ExcelFunctionNumber.Power, "POWER", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("power", true, TokenClass.Value)
            });
        /// <summary>
        /// The field is named PPmt while the enum member is Ppmt. Registration and lookup go by the
        /// enum value and the name string, so the field spelling matters only to code that
        /// references the field directly. Four descriptors are flagged true and two false, with a
        /// variable token.
        /// </summary>
        public static readonly ExcelFunction PPmt = new ExcelFunction(ExcelFunctionNumber.Ppmt, "PPMT", new ParameterDescription[]
            {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("per", true, TokenClass.Value),
                new ParameterDescription("nper", true, TokenClass.Value),
                new ParameterDescription("pv", true, TokenClass.Value),
                new ParameterDescription("fv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Three Value descriptors flagged true and one flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Prob = new ExcelFunction(ExcelFunctionNumber.Prob, "PROB", new ParameterDescription[] {
                new ParameterDescription("x_range", true, TokenClass.Value),
                new ParameterDescription("prob_range", true, TokenClass.Value),
                new ParameterDescription("lower_limit", true, TokenClass.Value),
                new ParameterDescription("uper_limit", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Aggregate shape with a variable token.
        /// </summary>
        public static readonly ExcelFunction Product = new ExcelFunction(ExcelFunctionNumber.Product, "PRODUCT", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Proper = new ExcelFunction(ExcelFunctionNumber.Proper, "PROPER", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        /// <summary>
        /// Two descriptors flagged true and three flagged false, with a variable token, as in FV.
        /// </summary>
        public static readonly ExcelFunction Pv = new ExcelFunction(ExcelFunctionNumber.Pv, "PV", new ParameterDescription[] {
                new ParameterDescription("rate", true, TokenClass.Value),
                new ParameterDescription("nper", true, TokenClass.Value),
                new ParameterDescription("pmt", false, TokenClass.Value),
                new ParameterDescription("fv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Quartile = new ExcelFunction(ExcelFunctionNumber.Quartile, "QUARTILE", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("quart", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Radians = new ExcelFunction(ExcelFunctionNumber.Radians, "RADIANS", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Rand = new ExcelFunction(ExcelFunctionNumber.Rand, "RAND", new ParameterDescription[] { });
        /// <summary>
        /// A Value, then a Reference, both flagged true, then a Value flagged false, with a
        /// variable token.
        /// </summary>
        public static readonly ExcelFunction Rank = new ExcelFunction(ExcelFunctionNumber.Rank, "RANK", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("ref", true, TokenClass.Reference),
                new ParameterDescription("order", false, TokenClass.Value),
            }, false);
        public static readonly ExcelFunction Rate = new ExcelFunction(ExcelFunctionNumber.Rate, "RATE", new ParameterDescription[] {
                new ParameterDescription("nper", true, TokenClass.Value),
                new ParameterDescription("pmt", false, TokenClass.Value),
                new ParameterDescription("pv", true, TokenClass.Value),
                new ParameterDescription("fv", false, TokenClass.Value),
                new ParameterDescription("type", false, TokenClass.Value),
                new ParameterDescription("guess", false, TokenClass.Value),
            }, false);
        /// <summary>
        /// Its name contains a dot, so a name lookup must use this exact string.
        /// </summary>
        public static readonly ExcelFunction RegisterId = new ExcelFunction(ExcelFunctionNumber.RegisterId, "REGISTER.ID", new ParameterDescription[] {
                new ParameterDescription("module_text", true, TokenClass.Value),
                new ParameterDescription("procedure", true, TokenClass.Value),
                new ParameterDescription("type_text", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Four Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Replace = new ExcelFunction(ExcelFunctionNumber.Replace, "REPLACE", new ParameterDescription[] {
                new ParameterDescription("old_text", true, TokenClass.Value),
                new ParameterDescription("start_num", true, TokenClass.Value),
                new ParameterDescription("num_chars", true, TokenClass.Value),
                new ParameterDescription("new_text", true, TokenClass.Value)
            });
        /// <summary>
        /// Two Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Rept = new ExcelFunction(ExcelFunctionNumber.Rept, "REPT", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value),
                new ParameterDescription("numbers_times", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Right = new ExcelFunction(ExcelFunctionNumber.Right, "RIGHT", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value),
                new ParameterDescription("num_chars", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// A Value flagged true, then a Value flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Roman = new ExcelFunction(ExcelFunctionNumber.Roman, "ROMAN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("form", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Both descriptors are flagged true and the token is fixed. ROUNDDOWN and ROUNDUP below
        /// flag their second descriptor false and use variable tokens.
        /// </summary>
        public static readonly ExcelFunction Round = new ExcelFunction(ExcelFunctionNumber.Round, "ROUND", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("num_digits", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Rounddown = new ExcelFunction(ExcelFunctionNumber.Rounddown, "ROUNDDOWN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("num_digits", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Roundup = new ExcelFunction(ExcelFunctionNumber.Roundup, "ROUNDUP", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("num_digits", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Its only descriptor is a Reference flagged false, and the entry uses a variable token.
        /// </summary>
        public static readonly ExcelFunction Row = new ExcelFunction(ExcelFunctionNumber.Row, "ROW", new ParameterDescription[] {
                new ParameterDescription("reference", false, TokenClass.Reference)
            }, false);
        public static readonly ExcelFunction Rows = new ExcelFunction(ExcelFunctionNumber.Rows, "ROWS", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Rsq = new ExcelFunction(ExcelFunctionNumber.Rsq, "RSQ", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", true, TokenClass.Array)
            });
        /// <summary>
        /// Two Value descriptors flagged true and one flagged false, with a variable token,
        /// matching FIND.
        /// </summary>
        public static readonly ExcelFunction Search = new ExcelFunction(ExcelFunctionNumber.Search, "SEARCH", new ParameterDescription[] {
                new ParameterDescription("find_text", true, TokenClass.Value),
                new ParameterDescription("within_text", true, TokenClass.Value),
                new ParameterDescription("start_num", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Second = new ExcelFunction(ExcelFunctionNumber.Second, "SECOND", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Sign = new ExcelFunction(ExcelFunctionNumber.Sign, "SIGN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Sin = new ExcelFunction(ExcelFunctionNumber.Sin, "SIN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Sinh = new ExcelFunction(ExcelFunctionNumber.Sinh, "SINH", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Skew = new ExcelFunction(ExcelFunctionNumber.Skew, "SKEW", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token. SYD adds a fourth.
        /// </summary>
        public static readonly ExcelFunction Sln = new ExcelFunction(ExcelFunctionNumber.Sln, "SLN", new ParameterDescription[] {
                new ParameterDescription("cost", true, TokenClass.Value),
                new ParameterDescription("salvage", true, TokenClass.Value),
                new ParameterDescription("life", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Slope = new ExcelFunction(ExcelFunctionNumber.Slope, "SLOPE", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Small = new ExcelFunction(ExcelFunctionNumber.Small, "SMALL", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("k", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Sqrt = new ExcelFunction(ExcelFunctionNumber.Sqrt, "SQRT", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Standardize = new ExcelFunction(ExcelFunctionNumber.Standardize, "STANDARDIZE", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("mean", true, TokenClass.Value),
                new ParameterDescription("standard_dev", true, TokenClass.Value)
            });
        /// <summary>
        /// Aggregate shape. STDEVP, VAR and VARP are built identically.
        /// </summary>
        public static readonly ExcelFunction Stdev = new ExcelFunction(ExcelFunctionNumber.Stdev, "STDEV", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Stdevp = new ExcelFunction(ExcelFunctionNumber.Stdevp, "STDEVP", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Steyx = new ExcelFunction(ExcelFunctionNumber.Steyx, "STEYX", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", true, TokenClass.Array)
            });
        /// <summary>
        /// Three Value descriptors flagged true and one flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Substitute = new ExcelFunction(ExcelFunctionNumber.Substitute, "SUBSTITUTE", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value),
                new ParameterDescription("old_text", true, TokenClass.Value),
                new ParameterDescription("new_text", true, TokenClass.Value),
                new ParameterDescription("instance_num", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// A Value descriptor, then a Reference flagged true, then a Reference flagged false with
        /// the trailing flag, giving a variable token. This is the only entry whose trailing-flag
        /// descriptor is of Reference class.
        /// </summary>
        public static readonly ExcelFunction Subtotal = new ExcelFunction(ExcelFunctionNumber.Subtotal, "SUBTOTAL", new ParameterDescription[] {
                new ParameterDescription("function_num", true, TokenClass.Value),
                new ParameterDescription("ref1", true, TokenClass.Reference),
                new ParameterDescription("ref", false, TokenClass.Reference, true)
            }, false);
        /// <summary>
        /// Aggregate shape. SUM, like AVERAGE and MAX, gets a VariableArgumentsFunctionToken from
        /// CreateToken.
        /// </summary>
        public static readonly ExcelFunction Sum = new ExcelFunction(ExcelFunctionNumber.Sum, "SUM", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Sumif = new ExcelFunction(ExcelFunctionNumber.Sumif, "SUMIF", new ParameterDescription[] {
                new ParameterDescription("range", true, TokenClass.Value),
                new ParameterDescription("criteria", true, TokenClass.Value),
                new ParameterDescription("sum_range", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Two Array descriptors flagged true, then a third Array with the trailing flag. This is
        /// the only trailing-flag descriptor of Array class.
        /// </summary>
        public static readonly ExcelFunction Sumproduct = new ExcelFunction(ExcelFunctionNumber.Sumproduct, "SUMPRODUCT", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array),
                new ParameterDescription("array", false, TokenClass.Array, true)
            }, false);
        public static readonly ExcelFunction Sumsq = new ExcelFunction(ExcelFunctionNumber.Sumsq, "SUMSQ", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Two Array descriptors flagged true, with a fixed token. SUMX2PY2 and SUMXMY2 follow with
        /// the same layout.
        /// </summary>
        public static readonly ExcelFunction Sumx2my2 = new ExcelFunction(ExcelFunctionNumber.Sumx2my2, "SUMX2MY2", new ParameterDescription[] {
                new ParameterDescription("known_x", true, TokenClass.Array),
                new ParameterDescription("known_y", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Sumx2py2 = new ExcelFunction(ExcelFunctionNumber.Sumx2py2, "SUMX2PY2", new ParameterDescription[] {
                new ParameterDescription("known_x", true, TokenClass.Array),
                new ParameterDescription("known_y", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Sumxmy2 = new ExcelFunction(ExcelFunctionNumber.Sumxmy2, "SUMXMY2", new ParameterDescription[] {
                new ParameterDescription("known_x", true, TokenClass.Array),
                new ParameterDescription("known_y", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Syd = new ExcelFunction(ExcelFunctionNumber.Syd, "SYD", new ParameterDescription[] {
                new ParameterDescription("cost", true, TokenClass.Value),
                new ParameterDescription("salvage", true, TokenClass.Value),
                new ParameterDescription("life", true, TokenClass.Value),
                new ParameterDescription("per", true, TokenClass.Value)

            });
        /// <summary>
        /// Registered under the one-letter key T, which a name lookup must match exactly.
        /// </summary>
        public static readonly ExcelFunction T = new ExcelFunction(ExcelFunctionNumber.T, "T", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Tan = new ExcelFunction(ExcelFunctionNumber.Tan, "TAN", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Tanh = new ExcelFunction(ExcelFunctionNumber.Tanh, "TANH", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value)
            });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Tdist = new ExcelFunction(ExcelFunctionNumber.Tdist, "TDIST", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("degrees", true, TokenClass.Value),
                new ParameterDescription("tails", true, TokenClass.Value)
            });
        /// <summary>
        /// Two Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Text = new ExcelFunction(ExcelFunctionNumber.Text, "TEXT", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("format_text", true, TokenClass.Value)
            });
        /// <summary>
        /// Three Value descriptors flagged true, with a fixed token. This name shows why
        /// GetExcelFunction(ExcelFunctionNumber) upper-cases with the invariant culture: Turkish
        /// casing rules would turn Time into a string with a dotted capital I, and that string
        /// would miss the TIME key.
        /// </summary>
        public static readonly ExcelFunction Time = new ExcelFunction(ExcelFunctionNumber.Time, "TIME", new ParameterDescription[] {
                new ParameterDescription("hour", true, TokenClass.Value),
                new ParameterDescription("minute", true, TokenClass.Value),
                new ParameterDescription("second", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Timevalue = new ExcelFunction(ExcelFunctionNumber.Timevalue, "TIMEVALUE", new ParameterDescription[] {
                new ParameterDescription("time_text", true, TokenClass.Value)
            });
        /// <summary>
        /// Two Value descriptors flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Tinv = new ExcelFunction(ExcelFunctionNumber.Tinv, "TINV", new ParameterDescription[] {
                new ParameterDescription("probability", true, TokenClass.Value),
                new ParameterDescription("degrees_freedom", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Today = new ExcelFunction(ExcelFunctionNumber.Today, "TODAY", new ParameterDescription[] { });
        public static readonly ExcelFunction Transpose = new ExcelFunction(ExcelFunctionNumber.Transpose, "TRANSPOSE", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array)
            });
        public static readonly ExcelFunction Trend = new ExcelFunction(ExcelFunctionNumber.Trend, "TREND", new ParameterDescription[] {
                new ParameterDescription("known_y", true, TokenClass.Array),
                new ParameterDescription("known_x", false, TokenClass.Array),
                new ParameterDescription("new_x", false, TokenClass.Array),
                new ParameterDescription("const", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Trim = new ExcelFunction(ExcelFunctionNumber.Trim, "TRIM", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Trimmean = new ExcelFunction(ExcelFunctionNumber.Trimmean, "TRIMMEAN", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("percent", true, TokenClass.Value)
            });
        public static readonly ExcelFunction True = new ExcelFunction(ExcelFunctionNumber.True, "TRUE", new ParameterDescription[] { });
        /// <summary>
        /// A Value flagged true, then a Value flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Trunc = new ExcelFunction(ExcelFunctionNumber.Trunc, "TRUNC", new ParameterDescription[] {
                new ParameterDescription("number", true, TokenClass.Value),
                new ParameterDescription("num_digits", false, TokenClass.Value)
            }, false);
        /// <summary>
        /// Two Array descriptors, then two Values, all flagged true, with a fixed token.
        /// </summary>
        public static readonly ExcelFunction Ttest = new ExcelFunction(ExcelFunctionNumber.Ttest, "TTEST", new ParameterDescription[] {
                new ParameterDescription("array1", true, TokenClass.Array),
                new ParameterDescription("array2", true, TokenClass.Array),
                new ParameterDescription("tails", true, TokenClass.Value),
                new ParameterDescription("type", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Type = new ExcelFunction(ExcelFunctionNumber.Type, "TYPE", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Upper = new ExcelFunction(ExcelFunctionNumber.Upper, "UPPER", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Value = new ExcelFunction(ExcelFunctionNumber.Value, "VALUE", new ParameterDescription[] {
                new ParameterDescription("text", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Var = new ExcelFunction(ExcelFunctionNumber.Var, "VAR", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        public static readonly ExcelFunction Varp = new ExcelFunction(ExcelFunctionNumber.Varp, "VARP", new ParameterDescription[] {
                new ParameterDescription("number1", true, TokenClass.Value),
                new ParameterDescription("number", false, TokenClass.Value, true)
            }, false);
        /// <summary>
        /// Seven descriptors, the longest list in the table: five Values flagged true and two
        /// flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Vdb = new ExcelFunction(ExcelFunctionNumber.Vdb, "VDB", new ParameterDescription[] {
                new ParameterDescription("cost", true, TokenClass.Value),
                new ParameterDescription("salvage", true, TokenClass.Value),
                new ParameterDescription("life", true, TokenClass.Value),
                new ParameterDescription("start_period", true, TokenClass.Value),
                new ParameterDescription("end_period", true, TokenClass.Value),
                new ParameterDescription("factor", false, TokenClass.Value),
                new ParameterDescription("no_switch", false, TokenClass.Value)
            }, false);
        public static readonly ExcelFunction Vlookup = new ExcelFunction(ExcelFunctionNumber.Vlookup, "VLOOKUP", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("index", true, TokenClass.Value),
                new ParameterDescription("range", false, TokenClass.Value),
            }, false);
        /// <summary>
        /// A Value flagged true, then a Value flagged false, with a variable token.
        /// </summary>
        public static readonly ExcelFunction Weekday = new ExcelFunction(ExcelFunctionNumber.Weekday, "WEEKDAY", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value),
                new ParameterDescription("return_type", false, TokenClass.Value),
            }, false);
        public static readonly ExcelFunction Weibull = new ExcelFunction(ExcelFunctionNumber.Weibull, "WEIBULL", new ParameterDescription[] {
                new ParameterDescription("value", true, TokenClass.Value),
                new ParameterDescription("alpha", true, TokenClass.Value),
                new ParameterDescription("beta", true, TokenClass.Value),
                new ParameterDescription("cumulative", true, TokenClass.Value)
            });
        public static readonly ExcelFunction Year = new ExcelFunction(ExcelFunctionNumber.Year, "YEAR", new ParameterDescription[] {
                new ParameterDescription("serial_number", true, TokenClass.Value)
            });
        /// <summary>
        /// An Array and a Value flagged true, then a Value flagged false, with a variable token.
        /// This entry comes last in both the field list and AddExcelFunctions.
        /// </summary>
        public static readonly ExcelFunction Ztest = new ExcelFunction(ExcelFunctionNumber.Ztest, "ZTEST", new ParameterDescription[] {
                new ParameterDescription("array", true, TokenClass.Array),
                new ParameterDescription("x", true, TokenClass.Value),
                new ParameterDescription("sigma", false, TokenClass.Value)
            }, false);

        /// <summary>
        /// C# runs every static field initializer, in textual order, before this body. So when
        /// AddExcelFunctions runs, both dictionaries exist and every entry field above is non-null.
        /// The runtime runs this once, before the type is first used.
        /// </summary>
        static ExcelFunction()
        {
            // Both GetExcelFunction overloads depend on this having filled the dictionaries. An
            // exception thrown here would leave the type unusable, and later accesses would raise
            // TypeInitializationException.
            AddExcelFunctions();
        }


        #region constructors & server functions

        /// <summary>
        /// Shorthand that forwards with fixedArguments set to true. Every entry built through it
        /// gets a FixedArgumentsFunctionToken from CreateToken.
        /// </summary>
        private ExcelFunction(ExcelFunctionNumber efn, string name, ParameterDescription[] pds) : this(efn, name, pds, true)
        { }

        /// <summary>
        /// Stores the descriptor array by reference, without copying or checking it. Every entry in
        /// this file passes a non-null array, including an empty one for zero-parameter functions.
        /// Construction does not register the instance; AddExcelFunctions does that.
        /// </summary>
        private ExcelFunction(ExcelFunctionNumber efn, string name, ParameterDescription[] pds, bool fixedArguments)
        {
            this.functionNumber = efn;
            this.name = name;
            this.parameterDescriptions = pds;
            this.fixedArguments = fixedArguments;


        }

        #endregion  constructors & server functions


        #region server functions


        /// <summary>
        /// Builds a new token on each call that holds only the function number. The name and
        /// descriptors stay on this object and can be recovered from the number through
        /// GetExcelFunction(ExcelFunctionNumber). For SUM, built with fixedArguments false, the
        /// result is a VariableArgumentsFunctionToken; for ABS it is a FixedArgumentsFunctionToken.
        /// </summary>
        public FunctionToken CreateToken()
        {
            // Reads through the property, which returns the public field. So a change to that
            // field after construction alters the token type chosen here.
            if (FixedArguments)
                return new FixedArgumentsFunctionToken(this.FunctionNumber);

            return new VariableArgumentsFunctionToken(this.FunctionNumber);
        }

        /// <summary>
        /// Resolves a function by its exact registered name and returns null when none matches.
        /// Matching is ordinal and case-sensitive, so callers must supply upper case: SUM returns
        /// the Sum entry, Sum or sum returns null, and ABS returns the Value-class Abs, never
        /// AbsRef. A null name makes Dictionary.TryGetValue throw ArgumentNullException instead of
        /// returning null.
        /// </summary>
        public static ExcelFunction GetExcelFunction(string name, Context context)
        {
            ExcelFunction result;

            if (!_functions.TryGetValue(name, out result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Resolves a function by number. The number map holds every registered entry, including
        /// AbsRef whose name is shadowed, so a registered number is found on the first try. Only an
        /// unregistered number falls through to a name built from the enum identifier and looked up
        /// in the name map. If that also misses, the result is null.
        /// </summary>
        public static ExcelFunction GetExcelFunction(ExcelFunctionNumber efn)
        {
            ExcelFunction result;

            if (!_functionsList.TryGetValue(efn, out result))
            {
                string funcName;

                // ErrorType upper-cases to ERRORTYPE, which is not a key, so the dotted spelling
                // used at registration is substituted.
                if (efn == ExcelFunctionNumber.ErrorType)
                    funcName = "ERROR.TYPE";
                else
                    funcName = efn.ToString().ToUpper(CultureInfo.InvariantCulture);

                // On a hit, the entry returned is whichever one owns that name in the name map.
                // For a shared name, that is the first one registered.
                if (!_functions.TryGetValue(funcName, out result))
                {
                    return null;
                }
            }

            return result;
        }

        #endregion server functions

        #region auto generated
        /// <summary>
        /// Registers each entry in the order of the field declarations. Order matters only where
        /// names collide: Abs comes before AbsRef, so ABS resolves by name to the Value-class
        /// entry. A field added above but not listed here enters neither dictionary, so neither
        /// lookup can find it. Listing an entry twice does no harm, because AddFunction reassigns
        /// by number and skips a name it already has.
        /// </summary>
        private static void AddExcelFunctions()
        {
            AddFunction(ExcelFunction.Abs);
            // Its name is already taken by Abs, so this call adds it to the number map only.
            AddFunction(ExcelFunction.AbsRef);
            AddFunction(ExcelFunction.Acos);
            AddFunction(ExcelFunction.Acosh);
            AddFunction(ExcelFunction.Address);
            AddFunction(ExcelFunction.And);
            AddFunction(ExcelFunction.Areas);
            AddFunction(ExcelFunction.Asin);
            AddFunction(ExcelFunction.Asinh);
            AddFunction(ExcelFunction.Atan);
            AddFunction(ExcelFunction.Atan2);
            AddFunction(ExcelFunction.Atanh);
            AddFunction(ExcelFunction.Avedev);
            AddFunction(ExcelFunction.Average);
            AddFunction(ExcelFunction.Betadist);
            AddFunction(ExcelFunction.Betainv);
            AddFunction(ExcelFunction.Binomdist);
            AddFunction(ExcelFunction.Call);
            AddFunction(ExcelFunction.Ceiling);
            AddFunction(ExcelFunction.Cell);
            AddFunction(ExcelFunction.Char);
            AddFunction(ExcelFunction.Chidist);
            AddFunction(ExcelFunction.Chiinv);
            AddFunction(ExcelFunction.Chitest);
            AddFunction(ExcelFunction.Clean);
            AddFunction(ExcelFunction.Code);
            AddFunction(ExcelFunction.Column);
            AddFunction(ExcelFunction.Columns);
            AddFunction(ExcelFunction.Combin);
            AddFunction(ExcelFunction.Concatenate);
            AddFunction(ExcelFunction.Confidence);
            AddFunction(ExcelFunction.Correl);
            AddFunction(ExcelFunction.Cos);
            AddFunction(ExcelFunction.Cosh);
            AddFunction(ExcelFunction.Count);
            AddFunction(ExcelFunction.Counta);
            AddFunction(ExcelFunction.Countblank);
            AddFunction(ExcelFunction.Countif);
            AddFunction(ExcelFunction.Covar);
            AddFunction(ExcelFunction.Critbinom);
            AddFunction(ExcelFunction.Date);
            AddFunction(ExcelFunction.Datevalue);
            AddFunction(ExcelFunction.Daverage);
            AddFunction(ExcelFunction.Day);
            AddFunction(ExcelFunction.Days360);
            AddFunction(ExcelFunction.Db);
            AddFunction(ExcelFunction.Dcount);
            AddFunction(ExcelFunction.Dcounta);
            AddFunction(ExcelFunction.Ddb);
            AddFunction(ExcelFunction.Degrees);
            AddFunction(ExcelFunction.Devsq);
            AddFunction(ExcelFunction.Dget);
            AddFunction(ExcelFunction.Dmax);
            AddFunction(ExcelFunction.Dmin);
            AddFunction(ExcelFunction.Dollar);
            AddFunction(ExcelFunction.Dproduct);
            AddFunction(ExcelFunction.Dstdev);
            AddFunction(ExcelFunction.Dstdevp);
            AddFunction(ExcelFunction.Dsum);
            AddFunction(ExcelFunction.Dvar);
            AddFunction(ExcelFunction.Dvarp);
            AddFunction(ExcelFunction.ErrorType);
            AddFunction(ExcelFunction.Even);
            AddFunction(ExcelFunction.Exact);
            AddFunction(ExcelFunction.Exp);
            AddFunction(ExcelFunction.Expondist);
            AddFunction(ExcelFunction.Fact);
            AddFunction(ExcelFunction.False);
            AddFunction(ExcelFunction.Fdist);
            AddFunction(ExcelFunction.Find);
            AddFunction(ExcelFunction.Finv);
            AddFunction(ExcelFunction.Fisher);
            AddFunction(ExcelFunction.Fisherinv);
            AddFunction(ExcelFunction.Fixed);
            AddFunction(ExcelFunction.Floor);
            AddFunction(ExcelFunction.Forecast);
            AddFunction(ExcelFunction.Frequency);
            AddFunction(ExcelFunction.Ftest);
            AddFunction(ExcelFunction.Fv);
            AddFunction(ExcelFunction.Gammadist);
            AddFunction(ExcelFunction.Gammainv);
            AddFunction(ExcelFunction.Gammaln);
            AddFunction(ExcelFunction.Geomean);
            AddFunction(ExcelFunction.Growth);
            AddFunction(ExcelFunction.Harmean);
            AddFunction(ExcelFunction.Hlookup);
            AddFunction(ExcelFunction.Hour);
            AddFunction(ExcelFunction.Hypgeomdist);
            AddFunction(ExcelFunction.Index);
            AddFunction(ExcelFunction.Indirect);
            AddFunction(ExcelFunction.Info);
            AddFunction(ExcelFunction.Int);
            AddFunction(ExcelFunction.Intercept);
            AddFunction(ExcelFunction.Ipmt);
            AddFunction(ExcelFunction.Irr);
            AddFunction(ExcelFunction.Isblank);
            AddFunction(ExcelFunction.Iserr);
            AddFunction(ExcelFunction.Iserror);
            AddFunction(ExcelFunction.Islogical);
            AddFunction(ExcelFunction.Isna);
            AddFunction(ExcelFunction.Isnontext);
            AddFunction(ExcelFunction.Isnumber);
            AddFunction(ExcelFunction.Isref);
            AddFunction(ExcelFunction.Istext);
            AddFunction(ExcelFunction.Kurt);
            AddFunction(ExcelFunction.Large);
            AddFunction(ExcelFunction.Left);
            AddFunction(ExcelFunction.Len);
            AddFunction(ExcelFunction.Linest);
            AddFunction(ExcelFunction.Log);
            AddFunction(ExcelFunction.Log10);
            AddFunction(ExcelFunction.Logest);
            AddFunction(ExcelFunction.Loginv);
            AddFunction(ExcelFunction.Lognormdist);
            AddFunction(ExcelFunction.Lookup);
            AddFunction(ExcelFunction.Lower);
            AddFunction(ExcelFunction.Match);
            AddFunction(ExcelFunction.Max);
            AddFunction(ExcelFunction.Mdeterm);
            AddFunction(ExcelFunction.Median);
            AddFunction(ExcelFunction.Mid);
            AddFunction(ExcelFunction.Min);
            AddFunction(ExcelFunction.Minute);
            AddFunction(ExcelFunction.Minverse);
            AddFunction(ExcelFunction.Mirr);
            AddFunction(ExcelFunction.Mmult);
            AddFunction(ExcelFunction.Mod);
            AddFunction(ExcelFunction.Mode);
            AddFunction(ExcelFunction.Month);
            AddFunction(ExcelFunction.N);
            AddFunction(ExcelFunction.Na);
            AddFunction(ExcelFunction.Negbinomdist);
            AddFunction(ExcelFunction.Normdist);
            AddFunction(ExcelFunction.Norminv);
            AddFunction(ExcelFunction.Normsdist);
            AddFunction(ExcelFunction.Normsinv);
            AddFunction(ExcelFunction.Not);
            AddFunction(ExcelFunction.Now);
            AddFunction(ExcelFunction.Nper);
            AddFunction(ExcelFunction.Npv);
            AddFunction(ExcelFunction.Odd);
            AddFunction(ExcelFunction.Offset);
            AddFunction(ExcelFunction.Or);
            AddFunction(ExcelFunction.Pearson);
            AddFunction(ExcelFunction.Percentile);
            AddFunction(ExcelFunction.Percentrank);
            AddFunction(ExcelFunction.Permut);
            AddFunction(ExcelFunction.Pi);
            AddFunction(ExcelFunction.Pmt);
            AddFunction(ExcelFunction.Poisson);
            AddFunction(ExcelFunction.Power);
            AddFunction(ExcelFunction.PPmt);
            AddFunction(ExcelFunction.Prob);
            AddFunction(ExcelFunction.Product);
            AddFunction(ExcelFunction.Proper);
            AddFunction(ExcelFunction.Pv);
            AddFunction(ExcelFunction.Quartile);
            AddFunction(ExcelFunction.Radians);
            AddFunction(ExcelFunction.Rand);
            AddFunction(ExcelFunction.Rank);
            AddFunction(ExcelFunction.Rate);
            AddFunction(ExcelFunction.RegisterId);
            AddFunction(ExcelFunction.Replace);
            AddFunction(ExcelFunction.Rept);
            AddFunction(ExcelFunction.Right);
            AddFunction(ExcelFunction.Roman);
            AddFunction(ExcelFunction.Round);
            AddFunction(ExcelFunction.Rounddown);
            AddFunction(ExcelFunction.Roundup);
            AddFunction(ExcelFunction.Row);
            AddFunction(ExcelFunction.Rows);
            AddFunction(ExcelFunction.Rsq);
            AddFunction(ExcelFunction.Search);
            AddFunction(ExcelFunction.Second);
            AddFunction(ExcelFunction.Sign);
            AddFunction(ExcelFunction.Sin);
            AddFunction(ExcelFunction.Sinh);
            AddFunction(ExcelFunction.Skew);
            AddFunction(ExcelFunction.Sln);
            AddFunction(ExcelFunction.Slope);
            AddFunction(ExcelFunction.Small);
            AddFunction(ExcelFunction.Sqrt);
            AddFunction(ExcelFunction.Standardize);
            AddFunction(ExcelFunction.Stdev);
            AddFunction(ExcelFunction.Stdevp);
            AddFunction(ExcelFunction.Steyx);
            AddFunction(ExcelFunction.Substitute);
            AddFunction(ExcelFunction.Subtotal);
            AddFunction(ExcelFunction.Sum);
            AddFunction(ExcelFunction.Sumif);
            AddFunction(ExcelFunction.Sumproduct);
            AddFunction(ExcelFunction.Sumsq);
            AddFunction(ExcelFunction.Sumx2my2);
            AddFunction(ExcelFunction.Sumx2py2);
            AddFunction(ExcelFunction.Sumxmy2);
            AddFunction(ExcelFunction.Syd);
            AddFunction(ExcelFunction.T);
            AddFunction(ExcelFunction.Tan);
            AddFunction(ExcelFunction.Tanh);
            AddFunction(ExcelFunction.Tdist);
            AddFunction(ExcelFunction.Text);
            AddFunction(ExcelFunction.Time);
            AddFunction(ExcelFunction.Timevalue);
            AddFunction(ExcelFunction.Tinv);
            AddFunction(ExcelFunction.Today);
            AddFunction(ExcelFunction.Transpose);
            AddFunction(ExcelFunction.Trend);
            AddFunction(ExcelFunction.Trim);
            AddFunction(ExcelFunction.Trimmean);
            AddFunction(ExcelFunction.True);
            AddFunction(ExcelFunction.Trunc);
            AddFunction(ExcelFunction.Ttest);
            AddFunction(ExcelFunction.Type);
            AddFunction(ExcelFunction.Upper);
            AddFunction(ExcelFunction.Value);
            AddFunction(ExcelFunction.Var);
            AddFunction(ExcelFunction.Varp);
            AddFunction(ExcelFunction.Vdb);
            AddFunction(ExcelFunction.Vlookup);
            AddFunction(ExcelFunction.Weekday);
            AddFunction(ExcelFunction.Weibull);
            AddFunction(ExcelFunction.Year);
            AddFunction(ExcelFunction.Ztest);
        }
        /// <summary>
        /// Adds one entry to both maps, each with its own rule for duplicates: the number map takes
        /// the latest entry for a number, and the name map keeps the first entry for a name.
        /// Registering Abs then AbsRef leaves two number slots, Abs and Absref, and a single ABS
        /// key pointing to Abs. Because it uses the indexer rather than Add, neither kind of
        /// duplicate throws.
        /// </summary>
        private static void AddFunction(ExcelFunction f)
        {
            _functionsList[f.FunctionNumber] = f;
            // Without this check the indexer would replace Abs with AbsRef under ABS, which would
            // change what name lookups return.
            if (!_functions.ContainsKey(f.Name))
                _functions[f.Name] = f;
        }
        #endregion auto generated

        #region Properties

        /// <summary>
        /// Key in the number map, and the only value CreateToken passes to the token.
        /// </summary>
        public ExcelFunctionNumber FunctionNumber
        {
            get { return this.functionNumber; }
        }
        /// <summary>
        /// Key in the name map. It is not unique across entries, since Abs and AbsRef both report
        /// ABS.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }
        /// <summary>
        /// Returns a new array on each call via Array.Clone, so callers may overwrite or reorder
        /// its elements without altering the shared definition. Zero-parameter entries such as PI
        /// give an empty array. Each call allocates, so read it once when iterating.
        /// </summary>
        public ParameterDescription[] ParameterDescriptions
        {
            get { return (ParameterDescription[])this.parameterDescriptions.Clone(); }
        }
        /// <summary>
        /// Decides the token type in CreateToken. It is true for every entry built through the
        /// three-argument constructor, unless the public field is changed later.
        /// </summary>
        public bool FixedArguments
        {
            get { return this.fixedArguments; }
        }

        #endregion Properties
    }
    #endregion class ExcelFunction
}
