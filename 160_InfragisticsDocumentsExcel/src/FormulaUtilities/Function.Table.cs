using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel.FormulaUtilities
{
	/// <summary>
	/// A worksheet function as formulas store it: its name, its number in the BIFF8 function
	/// table (add-in functions, which have none, are stored as the add-in function 255 with their
	/// name), how many arguments it takes and what it gives. The table holds the functions this
	/// library calculates.
	/// </summary>
	internal partial class Function
	{
		internal const int AddInFunctionID = 255;
		internal const int LOOKUPFunctionID = 28;
		internal const int CHOOSEFunctionID = 100;

		// An ID of -1 is an add-in function of the Analysis ToolPak, -2 one of Excel 2010 and
		// later that files name with the "_xlfn." prefix.
		private const int AnalysisToolPak = -1;
		private const int FutureFunction = -2;

		private readonly string name;
		private readonly int functionID;
		private readonly byte minParams;
		private readonly int maxParams;
		private readonly bool isVolatile;
		private readonly int tuplesStart;
		private readonly int tuplesDegree;
		private readonly int[] forcedReferenceIndices;
		private readonly TokenClass returnClass;
		private readonly TokenClass[] paramClasses;
		private readonly string nameLower;
		private readonly string nameUpper;
		private readonly string workbookPath;
		private readonly bool isExcel2007OnlyFunction;
		private readonly bool needsFutureFunctionPrefix;
		private readonly bool needsConflictPrefix;
		private readonly bool isUnknownAddInFunction;

		private static readonly Dictionary<int, List<Function>> FunctionsByNameLength = new Dictionary<int, List<Function>>();
		private static readonly Dictionary<int, Function> FunctionsByID = new Dictionary<int, Function>();

		/// <summary>The function of a call to an add-in function, whose name comes before its arguments.</summary>
		internal static readonly Function AddInFunction = new Function("USER.DEFINED.FUNCTION", AddInFunctionID, 1, -1, false, false, 1, 1, null, TokenClass.Reference, TokenClass.Reference);

		static Function()
		{
			const TokenClass V = TokenClass.Value, R = TokenClass.Reference;
			Function[] functions =
			{
				Fixed("COUNT", 0, 1, -1, V, R), Fixed("IF", 1, 2, 3, R, V, R), Fixed("SUM", 4, 1, -1, V, R),
				Fixed("AVERAGE", 5, 1, -1, V, R), Fixed("MIN", 6, 1, -1, V, R), Fixed("MAX", 7, 1, -1, V, R),
				Fixed("STDEV", 12, 1, -1, V, R), Fixed("ROUND", 27, 2, 2, V, V), Fixed("VAR", 46, 1, -1, V, R),
				Fixed("DATE", 65, 3, 3, V, V), Fixed("TIME", 66, 3, 3, V, V),
				Fixed("DAY", 67, 1, 1, V, V), Fixed("MONTH", 68, 1, 1, V, V), Fixed("YEAR", 69, 1, 1, V, V),
				Fixed("HOUR", 71, 1, 1, V, V), Fixed("MINUTE", 72, 1, 1, V, V), Fixed("SECOND", 73, 1, 1, V, V),
				Fixed("TYPE", 86, 1, 1, V, V), Fixed("ISNUMBER", 128, 1, 1, V, V), Fixed("N", 131, 1, 1, V, R),
				Fixed("DATEVALUE", 140, 1, 1, V, V), Fixed("TIMEVALUE", 141, 1, 1, V, V), Fixed("CLEAN", 162, 1, 1, V, V),
				Fixed("FACT", 184, 1, 1, V, V), Fixed("DAYS360", 220, 2, 3, V, V), Fixed("MEDIAN", 227, 1, -1, V, R),
				new Function("INFO", 244, 1, 1, true, false, 1, 1, null, V, V), Fixed("ERROR.TYPE", 261, 1, 1, V, V),
				Fixed("BINOMDIST", 273, 4, 4, V, V), Fixed("COMBIN", 276, 2, 2, V, V), Fixed("CRITBINOM", 278, 3, 3, V, V),
				Fixed("FISHER", 283, 1, 1, V, V), Fixed("FISHERINV", 284, 1, 1, V, V), Fixed("STANDARDIZE", 297, 3, 3, V, V),
				Fixed("PERMUT", 299, 2, 2, V, V), Fixed("PROB", 317, 3, 4, V, R, R, V), Fixed("SKEW", 323, 1, -1, V, R),
				Fixed("RADIANS", 342, 1, 1, V, V), Fixed("DEGREES", 343, 1, 1, V, V),

				Fixed("COMPLEX", AnalysisToolPak, 2, 3, V, V), Fixed("DOLLARDE", AnalysisToolPak, 2, 2, V, V),
				Fixed("DOLLARFR", AnalysisToolPak, 2, 2, V, V), Fixed("EFFECT", AnalysisToolPak, 2, 2, V, V),
				Fixed("FACTDOUBLE", AnalysisToolPak, 1, 1, V, V), Fixed("IMABS", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMAGINARY", AnalysisToolPak, 1, 1, V, V), Fixed("IMARGUMENT", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMCONJUGATE", AnalysisToolPak, 1, 1, V, V), Fixed("IMCOS", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMDIV", AnalysisToolPak, 2, 2, V, V), Fixed("IMEXP", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMLN", AnalysisToolPak, 1, 1, V, V), Fixed("IMLOG10", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMLOG2", AnalysisToolPak, 1, 1, V, V), Fixed("IMPOWER", AnalysisToolPak, 2, 2, V, V),
				Fixed("IMPRODUCT", AnalysisToolPak, 1, -1, V, R), Fixed("IMREAL", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMSIN", AnalysisToolPak, 1, 1, V, V), Fixed("IMSQRT", AnalysisToolPak, 1, 1, V, V),
				Fixed("IMSUB", AnalysisToolPak, 2, 2, V, V), Fixed("IMSUM", AnalysisToolPak, 1, -1, V, R),
				Fixed("INTRATE", AnalysisToolPak, 4, 5, V, V), Fixed("ISEVEN", AnalysisToolPak, 1, 1, V, V),
				Fixed("ISODD", AnalysisToolPak, 1, 1, V, V), Fixed("LCM", AnalysisToolPak, 1, -1, V, R),
				Fixed("RENLABEX", AnalysisToolPak, 1, -1, V, R),
				Fixed("MULTINOMIAL", AnalysisToolPak, 1, -1, V, R), Fixed("NOMINAL", AnalysisToolPak, 2, 2, V, V),
				Fixed("YEARFRAC", AnalysisToolPak, 2, 3, V, V),

				Fixed("ARABIC", FutureFunction, 1, 1, V, V), Fixed("BASE", FutureFunction, 2, 3, V, V),
				Fixed("BITAND", FutureFunction, 2, 2, V, V), Fixed("BITLSHIFT", FutureFunction, 2, 2, V, V),
				Fixed("BITOR", FutureFunction, 2, 2, V, V), Fixed("BITRSHIFT", FutureFunction, 2, 2, V, V),
				Fixed("BITXOR", FutureFunction, 2, 2, V, V), Fixed("COMBINA", FutureFunction, 2, 2, V, V),
				Fixed("DAYS", FutureFunction, 2, 2, V, V), Fixed("DECIMAL", FutureFunction, 2, 2, V, V),
				Fixed("IFNA", FutureFunction, 2, 2, V, V), Fixed("PDURATION", FutureFunction, 3, 3, V, V),
				Fixed("PERMUTATIONA", FutureFunction, 2, 2, V, V), Fixed("RRI", FutureFunction, 3, 3, V, V),
				Fixed("SKEW.P", FutureFunction, 1, -1, V, R), Fixed("XOR", FutureFunction, 1, -1, V, R),
			};

			foreach (Function function in functions)
			{
				AddFunctionToMap(function, FunctionsByNameLength);
				if (function.IsAddIn == false)
					FunctionsByID.Add(function.ID, function);
			}
		}

		// A function that is not volatile and whose repeated arguments are single values.
		private static Function Fixed(string name, int functionID, byte minParameters, int maxParameters, TokenClass returnClass, params TokenClass[] paramClasses)
		{
			return new Function(name, functionID, minParameters, maxParameters, false, false, 0, 1, null, returnClass, paramClasses);
		}

		internal bool IsMacroFunction { get; private set; }

		/// <summary>The function of the name, ignoring case; null where the table has none.</summary>
		internal static Function GetFunction(string name)
		{
			List<Function> functions;
			if (name == null || FunctionsByNameLength.TryGetValue(name.Length, out functions) == false)
				return null;

			string upper = name.ToUpperInvariant();
			foreach (Function function in functions)
			{
				if (function.nameUpper == upper)
					return function;
			}
			return null;
		}

		/// <summary>The function of the BIFF8 function number; null where the table has none.</summary>
		internal static Function GetFunction(int functionID)
		{
			Function function;
			FunctionsByID.TryGetValue(functionID, out function);
			return function;
		}
	}
}
