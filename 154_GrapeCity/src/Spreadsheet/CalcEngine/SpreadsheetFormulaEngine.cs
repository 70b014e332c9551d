/*
 * Binds the generic formula engine to a spreadsheet workbook. It turns names met while parsing
 * into workbook objects and picks a specialised expression class for each built-in function. Every
 * lookup starts from ReferenceSource, the sheet or book the formula belongs to, and often falls
 * back to ContextWorkbook. A bare symbol is tried in this order: defined names, then tables, then
 * external variables, then the base engine. When a target cannot be found, reference-source,
 * defined-name and undefined-symbol resolution may add external links, placeholder sheets or new
 * defined names to the workbook.
 */
using System;
using GrapeCity.CalcEngine;

using Expression = GrapeCity.CalcEngine.Expression;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
using StructuredItemSpecifiers = GrapeCity.CalcEngine.StructuredItemSpecifiers;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    /// <summary>
    /// ContextWorkbook sets the point of view for the whole engine. Objects in it are referred to
    /// directly. Objects in other books are reached through external links or shown with the
    /// bracketed book prefix built below.
    /// </summary>
    internal class SpreadsheetFormulaEngine : FormulaEngine
    {
        /// <summary>
        /// Backing field for WorkbookSet. Assign it only through the property, so the A1 flag and
        /// the language package stay in step with it.
        /// </summary>
        private WorkbookSet _workbookSet;
        /// <summary>
        /// Default book whenever ReferenceSource gives none. References are compared against it to
        /// decide whether they are local.
        /// </summary>
        internal Workbook ContextWorkbook;
        /// <summary>
        /// Runs before the first instance is created or any static member is used, so the base
        /// engine's default language package is English from the start.
        /// </summary>
        static unsafe SpreadsheetFormulaEngine()
        {
            SetDefaultLanguagePackage(GrapeCity.Spreadsheet.Localization.LanguagePackage.English);
        }
        /// <summary>
        /// Passes the workbook set's language package as the first package and English as the
        /// second. The two flags go to the base engine unchanged.
        /// </summary>
        public SpreadsheetFormulaEngine(Workbook workbook, bool enableDynamicArray, bool reverseFormulaWhiteSpaces)
            : base(workbook._workbookSet.LanguagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.English, enableDynamicArray, reverseFormulaWhiteSpaces, true)
        {
            this.ContextWorkbook = workbook;
            // Must run before the next statement. The setter fills _isA1Reference and
            // _languagePackage, and the feature test below reads WorkbookSet, which is still null
            // until this assignment.
            this.WorkbookSet = workbook._workbookSet;

            // Bit test on the calculation features: field-value support is on only when the
            // FieldValue flag is set in the set's calc engine.
            this._enableFieldValue = ((WorkbookSet._calcEngine.CalcFeatures & CalcFeatures.FieldValue) != 0);
        }
        internal WorkbookSet WorkbookSet
        {
            get
            {
                return this._workbookSet;
            }
            set
            {
                // Assigns and tests for null in one step. A non-null set copies its reference
                // style (A1 or not) and its language package into the base engine's fields.
                if ((this._workbookSet = value) != null)
                {
                    GrapeCity.Spreadsheet.CalculationEngine b = value._calcEngine;
                    this._isA1Reference = (b.ReferenceStyle == ReferenceStyle.A1);
                    this._languagePackage = value.LanguagePackage;
                }
                else
                {
                    // With no set, the engine falls back to A1 references and no language package.
                    this._isA1Reference = true;
                    this._languagePackage = null;
                }
            }
        }
        /// <summary>
        /// Builds the sheet prefix text for a reference. A sheet of the context workbook, or a
        /// sheet with no workbook, gives its bare name. A sheet in another book gets that book in
        /// brackets: sheet Sales in book Q1.xlsx gives [Q1.xlsx]Sales. Sources that are not sheets
        /// give their own Name.
        /// </summary>
        internal override sealed string GetReferenceSourceName(IReferenceSource refSource)
        {
            ICalcWorksheet worksheet = refSource as ICalcWorksheet;
            if (worksheet != null)
            {
                ICalcWorkbook workbook = worksheet.Workbook;
                if (workbook == this.ContextWorkbook || workbook == null)
                {
                    return worksheet.Name;
                }
                return "[" + workbook.Name + "]" + worksheet.Name;
            }
            return refSource.Name;
        }

        /// <summary>
        /// Wraps an expression so that it resolves against the active sheet of ContextWorkbook, and
        /// drops any leading whitespace from it first.
        /// </summary>
        internal override sealed ReferenceSourceExpression CreateActiveReferenceSource(Expression expr)
        {
            if (expr._prefixWhitespace != null)
            {
                // A positive _refCount means other trees share this node. A deep copy is taken
                // before the whitespace is cleared; otherwise the change would show up in every
                // formula that shares the node.
                if (expr._refCount > 0)
                {
                    expr = expr.CloneDeeply(this);
                }
                expr._prefixWhitespace = null;
            }
            return new ActiveWorksheetExpression(ContextWorkbook, expr);
        }

        /// <summary>
        /// Maps a built-in function id to the expression class that evaluates it. Several ids map
        /// to one class, and ids not listed go to the base engine. preventSharing is used only on
        /// that fallback path.
        /// </summary>
        internal override sealed FunctionExpression CreateFunction(Function function, Expression[] args, bool preventSharing)
        {
            switch (function._functionId)
            {
                case BuiltinFunction.EUROCONVERT:
                    {
                        return new EUROCONVERTFunctionExpression(function, args);
                    }
                // The 2010 DOLLAR variant passes no culture, while the 2013 variant fixes en-US.
                // What a null culture means is decided inside DollarFunctionExpression.
                case BuiltinFunction.DOLLAR_2010:
                    {
                        return new DollarFunctionExpression(function, args, null);
                    }
                case BuiltinFunction.DOLLAR_2013:
                    {
                        return new DollarFunctionExpression(function, args, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                    }
                case BuiltinFunction.SUM:
                    {
                        return new SumFunctionExpression(function, args);
                    };

                case BuiltinFunction.FTEST_EXC:
                case BuiltinFunction.F_TEST:
                    {
                        return new FtestFunctionExpression(function, args);
                    }
                case BuiltinFunction.RSQ:
                    {
                        return new RsqFunctionExpression(function, args);
                    }
                case BuiltinFunction.PEARSON:
                    {
                        return new PearsonFunctionExpression(function, args);
                    }
                case BuiltinFunction.INTERCEPT:
                    {
                        return new InterceptFunctionExpression(function, args);
                    }
                case BuiltinFunction.FORECAST_2010:
                case BuiltinFunction.FORECAST_LINEAR:
                    {
                        return new ForecastFunctionExpression(function, args);
                    }
                case BuiltinFunction.CORREL:
                    {
                        return new CorrelFunctionExpression(function, args);
                    }
                case BuiltinFunction.COVAR:
                    {
                        return new CovarFunctionExpression(function, args);
                    }
                case BuiltinFunction.CHITEST:
                case BuiltinFunction.CHISQ_TEST:
                    {
                        return new ChitestFunctionExpression(function, args);
                    }
                case BuiltinFunction.TREND:
                    {
                        return new TrendFunctionExpression(function, args);
                    }
                case BuiltinFunction.GROWTH:
                    {
                        return new GrowthFunctionExpression(function, args);
                    }
                case BuiltinFunction.LOGEST:
                    {
                        return new LogestFunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMXMY2:
                    {
                        return new SumXMY2FunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMX2MY2:
                    {
                        return new SumX2MY2FunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMX2PY2:
                    {
                        return new SumX2PY2FunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMPRODUCT:
                    {
                        return new SumproductFunctionExpression(function, args);
                    }
                case BuiltinFunction.MIRR:
                    {
                        return new MirrFunctionExpression(function, args);
                    }
                case BuiltinFunction.MDETERM:
                    {
                        return new MdetermFunctionExpression(function, args);
                    }
                case BuiltinFunction.IRR:
                    {
                        return new IrrFunctionExpression(function, args);
                    }
                case BuiltinFunction.MEDIAN:
                    {
                        return new MedianFunctionExpression(function, args);
                    }
                case BuiltinFunction.MINVERSE:
                    {
                        return new MinverseFunctionExpression(function, args);
                    }
                case BuiltinFunction.MMULT:
                    {
                        return new MmultFunctionExpression(function, args);
                    }
                // The plain and the A-suffixed forms of AVERAGE, MIN and MAX each share one class,
                // which receives the Function and so its id.
                case BuiltinFunction.AVERAGE:
                case BuiltinFunction.AVERAGEA:
                    {
                        return new AverageFunctionExpression(function, args);
                    }
                case BuiltinFunction.MIN:
                case BuiltinFunction.MINA:
                    {
                        return new MinFunctionExpression(function, args);
                    }
                case BuiltinFunction.MAX:
                case BuiltinFunction.MAXA:
                    {
                        return new MaxFunctionExpression(function, args);
                    }
                // AGGREGATE, its 2014 id and SUBTOTAL are all built by one class.
                case BuiltinFunction.AGGREGATE:
                case BuiltinFunction.SUBTOTAL:
                case BuiltinFunction.AGGREGATE_2014:
                    {
                        return new AggregateFunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMIF:
                    {
                        return new SumIfFunctionExpression(function, args);
                    }
                // COUNTIF and COUNTIFS map to the same class. SUMIF/SUMIFS and
                // AVERAGEIF/AVERAGEIFS map to separate classes.
                case BuiltinFunction.COUNTIF:
                    {
                        return new CountIf_CountIfsFunctionExpression(function, args);
                    }
                case BuiltinFunction.AVERAGEIF:
                    {
                        return new AverageIfFunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMIFS:
                    {
                        return new SumIfsFunctionExpression(function, args);
                    }
                case BuiltinFunction.COUNTIFS:
                    {
                        return new CountIf_CountIfsFunctionExpression(function, args);
                    }
                case BuiltinFunction.AVERAGEIFS:
                    {
                        return new AverageIfsFunctionExpression(function, args);
                    }
                case BuiltinFunction.MINIFS:
                    {
                        return new MinIfsFunctionExpression(function, args);
                    }
                case BuiltinFunction.MAXIFS:
                    {
                        return new MaxIfsFunctionExpression(function, args);
                    }
                case BuiltinFunction.COUNTBLANK:
                    {
                        return new CountBlankFunctionExpression(function, args);
                    }
                case BuiltinFunction.RANK_EQ:
                case BuiltinFunction.RANK:
                    {
                        return new RankFunctionExpression(function, args);
                    }
                case BuiltinFunction.STDEV:
                case BuiltinFunction.STDEVA:
                case BuiltinFunction.STDEV_S:
                    {
                        return new StDevFunctionExpression(function, args);
                    }
                case BuiltinFunction.STDEVP:
                case BuiltinFunction.STDEVPA:
                case BuiltinFunction.STDEV_P:
                    {
                        return new StDevPFunctionExpression(function, args);
                    }
                // All six variance ids, both the sample and the population forms, go to one class.
                case BuiltinFunction.VAR:
                case BuiltinFunction.VARP:
                case BuiltinFunction.VARA:
                case BuiltinFunction.VARPA:
                case BuiltinFunction.VAR_P:
                case BuiltinFunction.VAR_S:
                    {
                        return new VarFunctionExpression(function, args);
                    }
                case BuiltinFunction.PRODUCT:
                    {
                        return new ProductFunctionExpression(function, args);
                    }
                case BuiltinFunction.DEVSQ:
                    {
                        return new DevSQFunctionExpression(function, args);
                    }
                case BuiltinFunction.GEOMEAN:
                    {
                        return new GeoMeanFunctionExpression(function, args);
                    }
                case BuiltinFunction.NPV:
                    {
                        return new NPVFunctionExpression(function, args);
                    }
                case BuiltinFunction.SUMSQ:
                    {
                        return new SumSqFunctionExpression(function, args);
                    }
                case BuiltinFunction.KURT:
                    {
                        return new KurtFunctionExpression(function, args);
                    }
                case BuiltinFunction.SKEW:
                    {
                        return new SkewFunctionExpression(function, args);
                    }
                case BuiltinFunction.ZTEST:
                case BuiltinFunction.Z_TEST:
                    {
                        return new ZtestFunctionExpression(function, args);
                    }
                case BuiltinFunction.COUNT:
                case BuiltinFunction.COUNTA:
                    {
                        return new CountFunctionExpression(function, args);
                    }
                case BuiltinFunction.LARGE:
                    {
                        return new LargeFunctionExpression(function, args);
                    }
                case BuiltinFunction.SMALL:
                    {
                        return new SmallFunctionExpression(function, args);
                    }
                case BuiltinFunction.PERCENTILE:
                    {
                        return new PercentileFunctionExpression(function, args);
                    }
                case BuiltinFunction.PERCENTRANK:
                    {
                        return new PercentRankFunctionExpression(function, args);
                    }
                case BuiltinFunction.MODE:
                case BuiltinFunction.MODE_SNGL:
                    {
                        return new ModeFunctionExpression(function, args);
                    }
                case BuiltinFunction.TRIMMEAN:
                    {
                        return new TrimMeanFunctionExpression(function, args);
                    }
                case BuiltinFunction.STEYX:
                    {
                        return new StEyxFunctionExpression(function, args);
                    }
                case BuiltinFunction.SLOPE:
                    {
                        return new SlopeFunctionExpression(function, args);
                    }
                case BuiltinFunction.TTEST:
                case BuiltinFunction.T_TEST:
                    {
                        return new TTestFunctionExpression(function, args);
                    }
                case BuiltinFunction.PROB:
                    {
                        return new ProbFunctionExpression(function, args);
                    }
                case BuiltinFunction.HARMEAN:
                    {
                        return new HarMeanFunctionExpression(function, args);
                    }
                case BuiltinFunction.AVEDEV:
                    {
                        return new AveDevFunctionExpression(function, args);
                    }
                case BuiltinFunction.AND:
                    {
                        return new AndFunctionExpression(function, args);
                    }
                case BuiltinFunction.FREQUENCY:
                    {
                        return new FrequencyFunctionExpression(function, args);
                    }
                // The plain, INTL and 2010 NETWORKDAYS ids share the INTL implementation.
                case BuiltinFunction.NETWORKDAYS:
                case BuiltinFunction.NETWORKDAYS_INTL:
                case BuiltinFunction.NETWORKDAYS_2010:
                    {
                        return new NetWorkdaysIntlFunctionExpression(function, args);
                    }
                case BuiltinFunction.INFO:
                    {
                        return new InfoFunctionExpression(function, args);
                    }
                case BuiltinFunction.IMPRODUCT:
                    {
                        return new ImProductFunctionExpression(function, args);
                    }
                case BuiltinFunction.IMSUM:
                    {
                        return new ImSumFunctionExpression(function, args);
                    }
                // WEBSERVICE gets the generic AsyncFunctionExpression rather than a class of its
                // own.
                case BuiltinFunction.WEBSERVICE:
                    {
                        return new AsyncFunctionExpression(function, args);
                    }
                // ISFORMULA
                case BuiltinFunction.ISFORMULA:
                    {
                        return new IsFormulaFunctionExpression(function, args);
                    }
                case BuiltinFunction.XOR:
                    {
                        return new XORFunctionExpression(function, args);
                    }
                case BuiltinFunction.FORMULATEXT:
                    {
                        return new FormulaTextFunctionExpression(function, args);
                    }
                case BuiltinFunction.SHEET:
                    {
                        return new SheetFunctionExpression(function, args);
                    }
                case BuiltinFunction.SHEETS:
                    {
                        return new SheetsFunctionExpression(function, args);
                    }
                case BuiltinFunction.SKEW_P:
                    {
                        return new SKEW_PFunctionExpression(function, args);
                    }
                case BuiltinFunction.MODE_MULT:
                case BuiltinFunction.MODE_SNGL_EXL:
                    {
                        return new Mode_MultFunctionExpression(function, args);
                    }
                case BuiltinFunction.RANK_AVG:
                    {
                        return new Rank_AVGFunctionExpression(function, args);
                    }
                case BuiltinFunction.PERCENTILE_EXCL:
                    {
                        return new PERCENTILE_EXCFunctionExpression(function, args);
                    }
                case BuiltinFunction.QUARTILE_EXC:
                    {
                        return new Quartile_ExcFunctionExpression(function, args);
                    }
                case BuiltinFunction.PERCENTRANK_EXCL:
                    {
                        return new PercentRank_ExcFunctionExpression(function, args);
                    }
                case BuiltinFunction.MULTINOMIAL:
                    {
                        return new MULTINOMIALFunctionExpression(function, args);
                    }
                case BuiltinFunction.FVSCHEDULE:
                    {
                        return new FvScheduleFunctionExpression(function, args);
                    }
                case BuiltinFunction.QUARTILE_INC:
                case BuiltinFunction.QUARTILE:
                    {
                        return new Quartile_IncFunctionExpression(function, args);
                    }
                case BuiltinFunction.PERCENTRANK_INC:
                    {
                        return new PercentRank_IncFunctionExpression(function, args);
                    }
                case BuiltinFunction.PERCENTILE_INC:
                    {
                        return new Percentile_IncFunctionExpression(function, args);
                    }
                case BuiltinFunction.RENLABEX:
                    {
                        return new RENLABEXFunctionExpression(function, args);
                    }
                case BuiltinFunction.LCM:
                    {
                        return new LCMFunctionExpression(function, args);
                    }
                case BuiltinFunction.CONCAT:
                    {
                        return new CONCATFunctionExpression(function, args);
                    }
                case BuiltinFunction.TEXTJOIN:
                    {
                        return new TEXTJOINFunctionExpression(function, args);
                    }



                // All twelve database functions share one class, which tells them apart through
                // the Function it receives.
                case BuiltinFunction.DAVERAGE:
                case BuiltinFunction.DCOUNT:
                case BuiltinFunction.DCOUNTA:
                case BuiltinFunction.DGET:
                case BuiltinFunction.DMAX:
                case BuiltinFunction.DMIN:
                case BuiltinFunction.DPRODUCT:
                case BuiltinFunction.DSTDEV:
                case BuiltinFunction.DSTDEVP:
                case BuiltinFunction.DSUM:
                case BuiltinFunction.DVAR:
                case BuiltinFunction.DVARP:
                    {
                        return new DxxxFunctionExpression(function, args);
                    }
                case BuiltinFunction.XNPV:
                    {
                        return new XNPVFunctionExpression(function, args);
                    }
                case BuiltinFunction.XIRR:
                    {
                        return new XIRRFunctionExpression(function, args);
                    }
                case BuiltinFunction.LINEST:
                    {
                        return new LINESTFunctionExpression(function, args);
                    }
                case BuiltinFunction.OR:
                    {
                        return new OrFunctionExpression(function, args);
                    }
                case BuiltinFunction.CELL:
                    {
                        return new CellFunctionExpression(function, args);
                    }
                case BuiltinFunction.FILTER:
                    {
                        return new FilterFunctionExpression(function, args);
                    }
                case BuiltinFunction.RANDARRAY:
                    {
                        return new RandArrayFunctionExpression(function, args);
                    }
                case BuiltinFunction.SEQUENCE:
                    {
                        return new SequenceFunctionExpression(function, args);
                    }
                case BuiltinFunction.SORT:
                    {
                        return new SortFunctionExpression(function, args);
                    }
                case BuiltinFunction.SORTBY:
                    {
                        return new SortByFunctionExpression(function, args);
                    }
                case BuiltinFunction.UNIQUE:
                    {
                        return new UniqueFunctionExpression(function, args);
                    }
                case BuiltinFunction.XLOOKUP:
                    {
                        return new XLookupFunctionExpression(function, args);
                    }
                case BuiltinFunction.XMATCH:
                    {
                        return new XMatchFunctionExpression(function, args);
                    }
                case BuiltinFunction.VALUETOTEXT:
                    {
                        return new ValueToTextFunctionExpression(function, args);
                    }
                case BuiltinFunction.IMAGE:
                    {
                        return new ImageFunctionExpression(function, args);
                    }
                case BuiltinFunction.GETPIVOTDATA:
                    return new GetPivotDataFunctionExpression(function, args);
                // Any id not matched above is built by the base engine, which is the only place
                // preventSharing is passed.
                default:
                    {
                        return base.CreateFunction(function, args, preventSharing);
                    }
            }
        }
        #region Resolve

        /// <summary>
        /// Pointer overload. The symbol is a slice of the formula buffer, passed on without
        /// building a string, so the worker creates one only if a lookup needs text.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal override sealed unsafe Expression Resolve(char* formula, int index, int length, bool allowCreatingDefinedName)
        {
            return Resolve(formula, index, length, null, allowCreatingDefinedName);
        }
        /// <summary>
        /// String overload. The buffer arguments are null and zero, so the worker uses the string
        /// directly.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal override sealed unsafe Expression Resolve(string symbol, bool allowCreatingDefinedName)
        {
            return Resolve(null, 0, 0, symbol, allowCreatingDefinedName);
        }
        /// <summary>
        /// Resolves a bare name in this order: defined names in scope, the tables of the chosen
        /// book, that book's external variables, then the base engine. Callers supply exactly one
        /// of formula or symbol. The symbol is filled from the formula slice the first time a step
        /// needs text. An undefined reference source returns null.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private unsafe Expression Resolve(char* formula, int index, int length, string symbol, bool allowCreatingDefinedName)
        {
            Workbook referenceBook;
            Names namesAvailable;
            // When the formula belongs to a sheet, names are looked up with that sheet's scope,
            // and the sheet's actual workbook is searched for tables.
            WorksheetBase referenceSheet = this.ReferenceSource as WorksheetBase;
            WorksheetBase sheetAtDrwing = null;

            if (referenceSheet != null)
            {
                referenceBook = referenceSheet.GetActualWorkbook();
                namesAvailable = referenceSheet.GetNames();
            }
            else
            {
                switch (ReferenceSource)
                {
                    // No reference source: use ContextWorkbook's names and tables.
                    case null:
                        namesAvailable = (referenceBook = this.ContextWorkbook)._names;
                        break;
                    // A reference source that did not resolve ends resolution here with null and
                    // skips even the base engine.
                    case UndefinedReferenceSource _:
                        return null;
                    case Workbook innerWorkbook:
                        namesAvailable = innerWorkbook._names;
                        referenceBook = innerWorkbook;
                        // If the innermost context on the stack is a sheet of this same workbook,
                        // that sheet is kept so that a name scoped to it can be preferred below.
                        if (_contextDepth > 0 && _contextStack[_contextDepth - 1].Source is WorksheetBase innerSheet && innerSheet._workbook == innerWorkbook)
                            sheetAtDrwing = innerSheet;
                        break;
                    // External workbook: its own names are used, but tables come from the
                    // associated live workbook, which may be null.
                    case ExternalWorkbook externalWorkbook:
                        namesAvailable = externalWorkbook._names;
                        referenceBook = externalWorkbook._associatedWorkbook;
                        break;
                    // Any other source is cast to WorkbookBase. referenceBook stays null, so the
                    // table and external-variable steps are skipped.
                    default:
                        namesAvailable = ((GrapeCity.Spreadsheet.WorkbookBase)ReferenceSource)._names;
                        referenceBook = null;
                        break;
                }
            }
            // Defined names are tried first, so a symbol that matches both a defined name and a
            // table resolves to the defined name.
            if (namesAvailable.ContainsDefinedNames())
            {
                if (symbol == null)
                    symbol = new string(formula, index, length);
                if (namesAvailable.TryGetDefinedName(referenceSheet, symbol, out DefinedName definedName))
                {
                    // A name flagged as still being parsed is used only when the caller allows
                    // creating defined names. Otherwise the lookup falls through to tables and the
                    // base engine.
                    if (allowCreatingDefinedName || (definedName._flags & GrapeCity.Spreadsheet.DefinedName.DefinedNameFlags.Parsing) == 0)
                    {
                        // When the name already holds _dnExpression, that expression is returned
                        // instead of a wrapper around the name.
                        if (definedName._dnExpression != null)
                        {
                            // While a defined name's own formula is being processed, a
                            // sheet-scoped name is wrapped with its sheet as reference source.
                            // References inside it then resolve against that sheet instead of the
                            // current context.
                            if (this.IsProcessingDefinedName && definedName._worksheet != null)
                            {
                                return new GrapeCity.CalcEngine.DefinedNameScopedExpression(
                                    (Expression)new GrapeCity.CalcEngine.ReferenceSourceExpression(definedName._worksheet),
                                    (Expression)definedName._dnExpression);
                            }
                            else
                            {
                                return definedName._dnExpression;
                            }
                        }
                        else
                        {
                            // This happens only for a workbook source. The first lookup ran with
                            // no sheet scope, so a match scoped to the sheet found on the context
                            // stack replaces it.
                            if (sheetAtDrwing != null)
                            {
                                if (namesAvailable.TryGetDefinedName(sheetAtDrwing, symbol, out DefinedName dName))
                                    definedName = dName;
                            }

                            // A plain name expression is returned in most cases. The exception is
                            // a sheet-scoped name met while processing a defined name whose object
                            // is absent or prefers auto-correction. Then only a name with an
                            // _expression gets the sheet-scoped wrapper, and a name without one
                            // falls through to the table lookup.
                            if (!this.IsProcessingDefinedName || definedName._worksheet == null || (this._processingDefineNameObj != null && !this._processingDefineNameObj.IsAutoCorrectPreferred()))
                                return new DefinedNameExpression<DefinedName>(definedName);
                            else if (definedName._expression != null)
                                return new GrapeCity.CalcEngine.DefinedNameScopedExpression(
                                    (Expression)new GrapeCity.CalcEngine.ReferenceSourceExpression(definedName._worksheet),
                                    (Expression)new DefinedNameExpression<DefinedName>(definedName));
                        }
                    }
                }
            }
            // Table names are looked up in the book chosen above. For example, a formula holding
            // just Sales resolves to the Sales table when no usable defined name Sales exists.
            if (referenceBook != null && referenceBook.ContainsTables())
            {
                if (symbol == null)
                    symbol = new string(formula, index, length);
                Table table = referenceBook.GetTable(symbol);
                if (table != null)
                {
                    // The book's own engine yields a local structured reference. Any other engine
                    // yields an external one that carries the book owning the table.
                    if (this == referenceBook._formulaEngine)
                        return new StructuredReferenceExpression(table, 0, -1);
                    else
                        return new ExternalStructuredReferenceExpression(referenceBook._formulaEngine.ContextWorkbook, table, 0, -1, -1);
                }
            }
            // External variables are consulted last among the book's own stores, and only when a
            // reference book is known.
            if (referenceBook != null && namesAvailable.ContainsExternalVariables())
            {
                if (symbol == null)
                    symbol = new string(formula, index, length);
                GrapeCity.CalcEngine.Expression exp = namesAvailable.ResolveExternalVariable(symbol);
                if (exp != null)
                    return exp;
            }

            // If any earlier step built the string, symbol is no longer null, so a pointer call
            // also ends in the string overload of the base engine.
            if (symbol == null)
                return base.Resolve(formula, index, length, allowCreatingDefinedName);
            else
                return base.Resolve(symbol, allowCreatingDefinedName);
        }

        #endregion

        /// <summary>
        /// Maps a numeric book index to a source. The set's workbooks are first looked up by the
        /// index's invariant-culture text, so a workbook named like the number wins. After that,
        /// index 0 means ContextWorkbook, and 1 up to the link count selects an external link, or a
        /// sheet in it when worksheetName is given. Indices above the link count give null.
        /// </summary>
        internal sealed override IReferenceSource ResolveReferenceSource(int bookIndex, string worksheetName)
        {
            Workbook contextWorkbook = this.ContextWorkbook;
            string text1 = bookIndex.ToString(SpreadsheetHelper.InvariantCultureInfo);
            Workbook workbook = contextWorkbook._workbookSet._workbooks[text1];
            if (workbook != null)
            {
                return workbook;
            }
            if (bookIndex == 0)
            {
                return contextWorkbook;
            }
            int num1 = contextWorkbook._externalLinkLength;
            // Links are 1-based here: with three links, bookIndex 2 reads _externalLinks[1].
            if (bookIndex <= num1)
            {
                if (string.IsNullOrEmpty(worksheetName))
                {
                    return contextWorkbook._externalLinks[bookIndex - 1].Workbook;
                }
                return contextWorkbook._externalLinks[bookIndex - 1].Workbook.GetWorksheet(worksheetName);
            }
            return null;
        }
        /// <summary>
        /// Maps an optional path, book name and sheet name to a source. The base engine is asked
        /// first, and the steps below run only when it returns null.
        /// </summary>
        internal sealed override IReferenceSource ResolveReferenceSource(string path, string workbookName, string worksheetName)
        {
            IReferenceSource source = base.ResolveReferenceSource(path, workbookName, worksheetName);
            if (source != null)
            {
                return source;
            }

            // No book name: the single name is tried, in order, as a sheet, the current book,
            // another open book and an external link.
            if (string.IsNullOrEmpty(workbookName))
            {
                if (string.IsNullOrEmpty(worksheetName))
                {
                    // Neither name given: the reference is to the current source, or to
                    // ContextWorkbook when there is none.
                    if (this.ReferenceSource != null)
                    {
                        return this.ReferenceSource;
                    }
                    return this.ContextWorkbook;
                }

                // Sources other than an external workbook are resolved against a live workbook:
                // the sheet's own book, the source workbook, or ContextWorkbook.
                ExternalWorkbook externalWorkbook = this.ReferenceSource as ExternalWorkbook;
                if (externalWorkbook == null)
                {
                    Worksheet href1;
                    Workbook contextWorkbook;
                    if (this.ReferenceSource != null)
                    {
                        if ((href1 = ReferenceSource as Worksheet) != null)
                        {
                            contextWorkbook = href1._workbook;
                        }
                        else
                        {
                            // A source that is neither a Worksheet nor a Workbook falls back to
                            // ContextWorkbook.
                            contextWorkbook = ReferenceSource as Workbook ?? ContextWorkbook;
                        }
                    }
                    else
                    {
                        contextWorkbook = ContextWorkbook;
                    }

                    // A sheet found by name is returned only if it is an ordinary worksheet. Other
                    // sheet types yield the Error undefined source rather than null.
                    if ((href1 = contextWorkbook._worksheets[worksheetName]) != null)
                    {
                        return (((href1.Type != _WorksheetType.Worksheet) ? GrapeCity.CalcEngine.UndefinedReferenceSource.Error : ((IReferenceSource)href1)));
                    }
                    else if (string.Equals(contextWorkbook._name, worksheetName, StringComparison.OrdinalIgnoreCase))
                    {
                        return contextWorkbook;
                    }

                    WorkbookCollection workbooks = contextWorkbook._workbookSet._workbooks;
                    // With more than one open workbook, the name is also tried as a book name. A
                    // different book is reached through the context book's external-link view of
                    // it.
                    if (workbooks.Count > 1)
                    {
                        Workbook innerWorkbook;
                        if ((innerWorkbook = workbooks[worksheetName]) != null)
                        {
                            if (innerWorkbook == contextWorkbook)
                            {
                                return contextWorkbook;
                            }

                            return contextWorkbook.GetExternalWorkbook(innerWorkbook);
                        }
                    }

                    // Last step: the name is looked up among the context book's external links.
                    // With no links at all, the result is null.
                    if (contextWorkbook._externalLinkLength != 0)
                    {
                        return contextWorkbook.GetExternalWorkbook(worksheetName);
                    }
                    else
                    {
                        return null;
                    }
                }

                // Inside an external workbook, only its own sheets or its own name match; anything
                // else gives null.
                ExternalWorksheet externalWorksheet = externalWorkbook.GetWorksheet(worksheetName);
                if (externalWorksheet != null)
                {
                    return externalWorksheet;
                }
                else if (string.Equals(externalWorkbook._name, worksheetName, StringComparison.OrdinalIgnoreCase))
                {
                    return externalWorkbook;
                }
                return null;
            }
            // With a book name, the open workbooks of this engine's set are searched first.
            Workbook workbook = _workbookSet._workbooks[workbookName];
            if (workbook == null)
            {
                // Unknown book: its external links are searched next, and a new link is made if
                // none matches.
                workbook = ContextWorkbook;
                int num1;
                if ((num1 = workbook._externalLinkLength) != 0)
                {
                    int item;

                    // During import, a numeric book name is a 1-based link index: "2" with three
                    // links selects _externalLinks[1].
                    if (IsImporting && int.TryParse(workbookName, out item) && item > 0 && item <= num1)
                    {
                        return ResolveExternalWorksheet(workbook, workbook._externalLinks[item - 1].Workbook, worksheetName);
                    }

                    for (int n = 0; n < num1; n++)
                    {
                        ExternalWorkbook externalBook = workbook._externalLinks[n].Workbook;
                        // Without a path, a link matches on its short Name, and only when a sheet
                        // name is given. A book-only reference with no path never matches here and
                        // gets a new link below.
                        if (string.IsNullOrEmpty(path))
                        {
                            if (worksheetName != null && String.Equals(externalBook.Name, workbookName, StringComparison.OrdinalIgnoreCase))
                            {
                                return ResolveExternalWorksheet(workbook, externalBook, worksheetName);
                            }
                        }
                        else
                        {
                            bool conflictState;
                            if (string.IsNullOrEmpty(path))
                            {
                                conflictState = String.Equals(externalBook.FullName, workbookName, StringComparison.OrdinalIgnoreCase);
                            }
                            else
                            {
                                // With a path, the link's FullName is compared, ignoring case,
                                // with path combined with workbookName. A non-missing link whose
                                // FullName equals its bare Name is first placed in the owner
                                // workbook's folder. For example, owner folder D and link B.xlsx
                                // become D combined with B.xlsx, which matches path D with book
                                // B.xlsx.
                                string str = externalBook.FullName;
                                if (!externalBook.IsMissing && CoreRT.EqualsOrdinal(str, externalBook.Name))
                                {
                                    string dir;
                                    if (!string.IsNullOrEmpty(dir = externalBook._ownerWorkbook.Path))
                                        str = System.IO.Path.Combine(dir, str);
                                }

                                conflictState = String.Equals(str, System.IO.Path.Combine(path, workbookName), StringComparison.OrdinalIgnoreCase);
                            }

                            if (conflictState)
                            {
                                // A path match with no sheet name returns the external book
                                // itself.
                                if (String.IsNullOrEmpty(worksheetName))
                                {
                                    return externalBook;
                                }
                                return ResolveExternalWorksheet(workbook, externalBook, worksheetName);
                            }
                        }
                    }
                }
                // No match: a new external link with no live workbook is added to the context book
                // and given the referenced name. A sheet name also creates a sheet in it, whose
                // base view is returned.
                int index = workbook.CreateExternalLink((Workbook)null);
                ExternalWorkbook externalLink = workbook._externalLinks[index].Workbook;
                externalLink.Name = workbookName;
                if (worksheetName != null)
                {
                    index = externalLink.CreateExternalWorksheet(workbook, null, worksheetName);
                    return externalLink.GetWorksheetBase(index);
                }
                return externalLink;
            }
            // A different open workbook is reached through the context book's external-link view
            // of it. Its sheets are fetched through that view, with the import flag passed on.
            if (workbook != this.ContextWorkbook)
            {
                ExternalWorkbook externalwbk = ContextWorkbook.GetExternalWorkbook(workbook);
                if (string.IsNullOrEmpty(worksheetName))
                {
                    return externalwbk;
                }
                return externalwbk.GetExternalWorksheet(worksheetName, this.IsImporting);
            }
            // The context book itself: the book, or its sheet by name, which is null when no sheet
            // has that name.
            if (string.IsNullOrEmpty(worksheetName))
            {
                return workbook;
            }
            return workbook._worksheets[worksheetName];
        }




        /// <summary>
        /// Looks a sheet up in an external book. Only when the sheet is absent and the book is
        /// marked missing is a sheet created. Otherwise the lookup result, possibly null, is
        /// returned.
        /// </summary>
        private IReferenceSource ResolveExternalWorksheet(Workbook workbook, ExternalWorkbook externalWorkbook, string worksheetName)
        {
            ExternalWorksheet externalWorksheet = externalWorkbook.GetWorksheet(worksheetName);
            if (externalWorksheet == null && externalWorkbook.IsMissing)
            {
                int index = externalWorkbook.CreateExternalWorksheet(workbook, null, worksheetName);
                return externalWorkbook.GetWorksheetBase(index);
            }
            return externalWorksheet;
        }

        #region ResolveStructuredObject   

        /// <summary>
        /// Pointer overload: name is null, so the worker builds the table name from the formula
        /// slice.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal override sealed unsafe IStructuredObject ResolveStructuredObject(char* formula, int index, int length)
        {
            return this.ResolveStructuredObject(formula, index, length, null);
        }
        /// <summary>
        /// Rebinds a structured object to this engine's ContextWorkbook. Each known kind chooses a
        /// book and a name. The table with that name in that book is returned, or else an undefined
        /// structured object.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal override sealed IStructuredObject ResolveStructuredObject(IStructuredObject structuredObject)
        {
            Workbook referenceBook;
            string structuredObjectName;
            switch (structuredObject)
            {
                case Table table:
                    referenceBook = this.ContextWorkbook;
                    // A table with no sheet, or one in the context book, needs no rebinding. Its
                    // _illusionTable takes precedence when present.
                    if (table.Worksheet == null || table.Worksheet.Workbook == referenceBook)
                    {
                        return (IStructuredObject)table._illusionTable ?? structuredObject;
                    }
                    // A table from another workbook set is mapped to this set's workbook with the
                    // same book name. Finding that very book returns the table unchanged, and
                    // finding none uses ContextWorkbook. Within the same set, the lookup stays in
                    // ContextWorkbook.
                    if (referenceBook._workbookSet != table.WorkbookSet)
                    {
                        referenceBook = referenceBook._workbookSet._workbooks[table.Worksheet.Workbook.Name];
                        if (referenceBook == table.Worksheet.Workbook)
                        {
                            return structuredObject;
                        }
                        if (referenceBook == null)
                        {
                            referenceBook = this.ContextWorkbook;
                        }
                    }

                    structuredObjectName = structuredObject.Name;
                    break;
                case ExternalTable externalTable:
                    // An external table is rebound to the live workbook behind its external
                    // workbook. If that workbook is ContextWorkbook, the base engine handles it.
                    referenceBook = externalTable._externalWorkbook?._associatedWorkbook;
                    if (referenceBook == this.ContextWorkbook)
                    {
                        return base.ResolveStructuredObject(structuredObject);
                    }
                    if (referenceBook == null)
                    {
                        ExternalWorkbook externalWorkbook;
                        // The condition does the work, assigning variables as it goes: first the
                        // context book's link with the same name, then that link's live workbook.
                        // A null anywhere in the chain selects ContextWorkbook.
                        if (externalTable._externalWorkbook != null && ((externalWorkbook = ContextWorkbook.GetExternalWorkbook(externalTable._externalWorkbook.Name)) != null) && ((referenceBook = externalWorkbook._associatedWorkbook) != null))
                        {
                        }
                        else
                        {
                            referenceBook = this.ContextWorkbook;
                        }
                    }
                    structuredObjectName = structuredObject.Name;
                    break;
                case UndefinedStructuredObject usoObj:
                    structuredObjectName = usoObj.Name;
                    // An undefined object may carry a book name. The set's workbook of that name
                    // is used, else ContextWorkbook.
                    string bookName = usoObj.WorkbookName;
                    referenceBook = null;
                    if (bookName != null)
                    {
                        referenceBook = this.ContextWorkbook.WorkbookSet._workbooks[bookName];
                    }
                    if (referenceBook == null)
                    {
                        referenceBook = ContextWorkbook;
                    }
                    // With no name, the object's Id picks the table. Failing that, the same
                    // undefined object is returned.
                    if (string.IsNullOrEmpty(structuredObjectName))
                    {
                        Table tmpTable = referenceBook.GetTable(usoObj.Id);
                        if (tmpTable != null)
                        {
                            return tmpTable;
                        }
                        return usoObj;
                    }
                    break;
                default:
                    return base.ResolveStructuredObject(structuredObject);
            }

            // Shared by all three kinds above: a table with this name in the chosen book wins.
            Table foundTable = referenceBook.GetTable(structuredObjectName);
            if (foundTable != null)
            {
                return foundTable;
            }

            // Book of the object's own reference source, taken only when that source is a
            // worksheet; otherwise null.
            GrapeCity.CalcEngine.ICalcWorkbook referenceWorkbook = ((structuredObject.ReferenceSource is GrapeCity.CalcEngine.ICalcWorksheet calcWorksheet) ? calcWorksheet.Workbook : null);

            if (structuredObject is UndefinedStructuredObject undefinedStructuredObject)
            {
                // An undefined object whose source has no book, or a book named like
                // ContextWorkbook, is returned as is rather than copied.
                if (referenceWorkbook == null || referenceWorkbook.Name == this.ContextWorkbook.Name)
                {
                    return undefinedStructuredObject;
                }
            }
            // Otherwise a new undefined object records the name and the source book's name, which
            // is null when unknown.
            return new GrapeCity.CalcEngine.UndefinedStructuredObject(structuredObjectName, referenceWorkbook != null ? referenceWorkbook.Name : null);
        }
        /// <summary>
        /// Maps a defined name from some workbook onto the matching name as seen from
        /// ContextWorkbook. Names of ContextWorkbook itself come back unchanged. Otherwise the
        /// search tries a name on the current sheet, the link to an open book of the same name, and
        /// the context book's own names. For a book from another workbook set, it then finds or
        /// creates a counterpart.
        /// </summary>
        internal override GrapeCity.CalcEngine.IDefinedName ResolveDefinedName(GrapeCity.CalcEngine.IDefinedName definedName)
        {
            // The argument must be a DefinedName; any other IDefinedName throws
            // InvalidCastException here.
            DefinedName definedNameSpare = (DefinedName)definedName;
            string name = definedNameSpare.Name;
            WorkbookBase refBook = definedNameSpare._workbook;
            Workbook contextWorkbook = this.ContextWorkbook;
            if (refBook != contextWorkbook)
            {
                // The context book's sheet that shares the name of the original's scope sheet. It
                // is null for a workbook-scoped name or when no such sheet exists.
                WorksheetBase sheetSpare = (definedNameSpare._worksheet == null ? null : contextWorkbook._worksheets[definedNameSpare._worksheet.Name]);
                // No matching sheet: a name with the same text, scoped to the current worksheet,
                // is tried first.
                if (sheetSpare == null && ReferenceSource is WorksheetBase wb)
                {
                    DefinedName tmpDefine = contextWorkbook._names.GetInternal(name, wb);
                    if (tmpDefine != null)
                    {
                        return tmpDefine;
                    }
                }
                // Set when the name's book is another open workbook of the context set. In that
                // case the context book's own names are skipped below.
                bool foundInWorkbookSet = false;
                if (refBook != null)
                {
                    string innerName = refBook._name;
                    if (!string.Equals(innerName, contextWorkbook.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        Workbook innerWorkbook = contextWorkbook.WorkbookSet._workbooks[innerName];
                        if (innerWorkbook != null)
                        {
                            foundInWorkbookSet = true;
                            // The open book is reached through the context book's link of the same
                            // name. The name is looked up there, with its scope sheet mapped by
                            // name into the link.
                            ExternalWorkbook externalWorkbook = contextWorkbook.GetExternalWorkbook(innerName);
                            if (externalWorkbook != null)
                            {
                                externalWorkbook._names.TryGetDefinedName(definedNameSpare._worksheet == null ? null : externalWorkbook.GetWorksheetBase(definedNameSpare._worksheet.Name), name, out DefinedName tmpDefineName);
                                if (tmpDefineName != null)
                                {
                                    return tmpDefineName;
                                }
                            }
                        }
                    }
                }
                // Looks in the context book's own names at the mapped sheet scope.
                DefinedName resultDefine = foundInWorkbookSet ? null : contextWorkbook._names.GetInternal(name, sheetSpare);
                if (resultDefine != null)
                {
                    return resultDefine;
                }

                // The name comes from another workbook set, so a counterpart is found or made in
                // the context book or in an external link.
                if (refBook != null && refBook._workbookSet != contextWorkbook._workbookSet)
                {
                    // A scope sheet absent from the context book is represented by an
                    // UndefinedWorksheet with the same name.
                    if (sheetSpare == null && definedNameSpare._worksheet != null)
                    {
                        sheetSpare = new UndefinedWorksheet(definedNameSpare._worksheet.Name);
                    }
                    Names names;
                    string innerName = refBook._name;
                    // Same book name as the context book: the context book's own names receive the
                    // counterpart.
                    if (string.Equals(innerName, contextWorkbook.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        names = contextWorkbook._names;
                    }
                    else
                    {
                        // Otherwise the context book's external link of that name supplies the
                        // names. A sheet-scoped original uses the link's sheet of the same name. A
                        // workbook-scoped original returns an existing workbook-level name at
                        // once.
                        ExternalWorkbook externalWorkbook = contextWorkbook.GetExternalWorkbook(innerName, true);
                        names = externalWorkbook._names;
                        if (definedName.Scope is WorksheetBase scopeSheet)
                        {
                            sheetSpare = externalWorkbook.GetExternalWorksheet(scopeSheet.Name, true, true);
                        }
                        else
                        {
                            resultDefine = names.GetInternal(name, sheetSpare);
                            if (resultDefine != null)
                            {
                                return resultDefine;
                            }
                        }
                    }

                    // An original with neither an expression nor refers-to text gets an empty
                    // counterpart created by CreateInternal.
                    if (definedNameSpare.Expression == null && string.IsNullOrEmpty(definedNameSpare._refersTo))
                    {
                        resultDefine = names.CreateInternal(name, null, null, null, 0, 0, null);
                    }
                    else if (!names.TryGetDefinedName(sheetSpare, name, out resultDefine))
                    {
                        string refersTo = definedNameSpare.GetRefersTo(0, 0);
                        resultDefine = names.CreateInternal(name, (Expression)null, (String)null, sheetSpare, null);
                        resultDefine._refersTo = refersTo;
                    }

                    return resultDefine;
                }
            }
            // Reached for a name of the context book itself, or for a name from the same set that
            // no step matched; the original is returned.
            return definedName;
        }
        /// <summary>
        /// Looks a name up from the current reference source. A worksheet gives sheet scope in its
        /// own workbook. A workbook, or an external sheet with a live counterpart, gives workbook
        /// scope in that book. An external workbook searches its own names at workbook scope.
        /// Anything else uses ContextWorkbook.
        /// </summary>
        internal override GrapeCity.CalcEngine.IDefinedName ResolveDefinedName(string name)
        {
            Workbook book;
            Worksheet sheet = null;
            IReferenceSource source = this.ReferenceSource;
            if (source != null)
            {
                switch (source)
                {
                    case Worksheet sheet2:
                        book = sheet2._workbook;
                        sheet = sheet2;
                        break;
                    case Workbook workbook:
                        book = workbook;
                        break;
                    case ExternalWorksheet externalWorksheet:
                        // An external sheet with no live sheet behind it resolves to null.
                        if (externalWorksheet._associatedWorksheet == null)
                        {
                            return null;
                        }
                        book = externalWorksheet._associatedWorksheet._workbook;
                        break;
                    case ExternalWorkbook externalWorkbook:
                        externalWorkbook._names.TryGetDefinedName(null, name, out DefinedName definedName2);
                        return definedName2;
                    default:
                        book = ContextWorkbook;
                        break;
                }
            }
            else
            {
                book = ContextWorkbook;
            }

            // The scope sheet is non-null only for a Worksheet source, so every other case
            // searches at workbook scope.
            book._names.TryGetDefinedName(sheet, name, out DefinedName definedName);
            return definedName;
        }

        /// <summary>
        /// String overload of the table lookup by name.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal override unsafe IStructuredObject ResolveStructuredObject(string name)
        {
            return this.ResolveStructuredObject(null, 0, 0, name);
        }
        /// <summary>
        /// Chooses the book from ReferenceSource the same way the defined-name lookup does, then
        /// returns that book's table of this name. The text comes from name, or from the formula
        /// slice when name is null.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private unsafe IStructuredObject ResolveStructuredObject(char* formula, int index, int length, string name)
        {
            Workbook book;
            IReferenceSource source = this.ReferenceSource;
            if (source != null)
            {
                switch (source)
                {
                    case Worksheet worksheet:
                        book = worksheet._workbook;
                        break;
                    case Workbook innerWorkbook:
                        book = innerWorkbook;
                        break;
                    case ExternalWorksheet enternalworksheet:
                        if (enternalworksheet._associatedWorksheet == null)
                        {
                            // External sheet with no live sheet: an undefined object with no book
                            // name is returned instead of a table.
                            return new GrapeCity.CalcEngine.UndefinedStructuredObject(name ?? new string(formula, index, length), null);
                        }
                        book = enternalworksheet._associatedWorksheet._workbook;
                        break;
                    case ExternalWorkbook externalWorkbook:
                        // External workbook with no live workbook: the external book builds the
                        // undefined object itself.
                        if ((book = externalWorkbook._associatedWorkbook) == null)
                        {
                            return externalWorkbook.CreateUndefinedStructuredObject(name ?? new string(formula, index, length));
                        }
                        break;
                    default:
                        book = ContextWorkbook;
                        break;
                }
            }
            else
            {
                book = ContextWorkbook;
            }

            // Whatever GetTable gives for the name is returned.
            return book.GetTable(name ?? new string(formula, index, length));
        }

        /// <summary>
        /// Finds the table that covers a cell on the current sheet: the active sheet for a Workbook
        /// source, or the sheet itself for a Worksheet. Other sources, a null source, or a sheet
        /// with no table list give null.
        /// </summary>
        internal sealed override GrapeCity.CalcEngine.IStructuredObject ResolveStructuredObject(int row, int column)
        {
            Worksheet currentWorksheet = null;
            switch (this.ReferenceSource)
            {
                case Workbook innerWorkbook:
                    currentWorksheet = innerWorkbook.ActiveSheet;
                    break;
                case Worksheet worksheet:
                    currentWorksheet = worksheet;
                    break;
            }
            if (currentWorksheet?._listTables == null)
            {
                return null;
            }
            return currentWorksheet._listTables.GetTable(row, column);
        }
        #endregion

        /// <summary>
        /// Creates a defined name in the workbook in scope (the sheet's book, or ContextWorkbook)
        /// for a symbol that nothing else resolved. The result of IsValidName chooses between a
        /// normal name and one marked as incomplete.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal sealed override unsafe GrapeCity.CalcEngine.Expression GetUndefinedExpression(char* symbol, int length, bool forcelyUndefinedExpr = false, byte checkingRef = 0)
        {
            Worksheet worksheet = this.ReferenceSource as Worksheet;
            Workbook workbook;
            if (worksheet != null)
            {
                workbook = worksheet._workbook;
            }
            else
            {
                workbook = ContextWorkbook;
            }
            if (IsValidName(symbol, length, worksheet, _isA1Reference, checkingRef) == 0)
            {
                // During import, unless forcelyUndefinedExpr is set, a symbol starting with _xlpm.
                // becomes an evaluated name without that six-character prefix: _xlpm.rate gives
                // rate. The characters are compared one at a time and stop at the first mismatch.
                if (!forcelyUndefinedExpr && IsImporting && ((symbol[0] == '_') && 
                    (symbol[1] == 'x') && (symbol[2] == 'l') && (symbol[3] == 'p') && (symbol[4] == 'm') && (symbol[5] == '.')))
                    return new GrapeCity.CalcEngine.EvaluatedNameExpression(new string(symbol, 6, length - 6), false);

                // A new name with no formula, added to the workbook's names through
                // CreateInternal.
                DefinedName definedName = workbook._names.CreateInternal(new string(symbol, 0, length), null, null, null, 0, 0, null);
                if (definedName != null)
                {
                    // In R1C1 mode, a symbol that parses as a valid A1 reference, such as B2, is a
                    // name here but is flagged BuiltIn.
                    if (!_isA1Reference)
                    {
                        RangeReference rangeReference = new RangeReference();
                        if (TryParseA1Reference(symbol, length, 0, 0, ref rangeReference) && rangeReference.IsValid())
                            definedName._flags |= DefinedName.DefinedNameFlags.BuiltIn;
                    }
                    return new DefinedNameExpression<DefinedName>(definedName);
                }
            }
            else
            {
                // A non-zero IsValidName result still creates the name, but its expression is
                // flagged IncompletedExpr.
                DefinedName definedName = workbook._names.CreateInternal(new string(symbol, 0, length), null, null, null, 0, 0, null);
                if (definedName != null)
                {
                    var expr = new DefinedNameExpression<DefinedName>(definedName);
                    expr._exprFlags |= GrapeCity.CalcEngine.ExpressionFlags.IncompletedExpr;
                    return expr;
                }
            }
            // Reached only when CreateInternal returned null. The symbol is then handed to the
            // base engine.
            return base.GetUndefinedExpression(symbol, length, forcelyUndefinedExpr, checkingRef);
        }

        /// <summary>
        /// String form of the same fallback, with three differences. In A1 mode, names that parse
        /// as R1C1 references are flagged incomplete. In R1C1 mode, A1-shaped names are flagged
        /// BuiltIn. A non-zero IsValidName result goes straight to the base engine without creating
        /// a name.
        /// </summary>
        internal sealed override GrapeCity.CalcEngine.Expression GetUndefinedExpression(string symbol, bool forcelyUndefinedExpr = false)
        {
            Worksheet worksheet = this.ReferenceSource as Worksheet;
            Workbook workbook;
            if (worksheet != null)
            {
                workbook = worksheet._workbook;
            }
            else
            {
                workbook = ContextWorkbook;
            }
            // The last IsValidName argument depends on this reference style.
            bool a1Reference = _isA1Reference;
            if (IsValidName(symbol, worksheet, a1Reference, a1Reference ? (byte)3 : (byte)4) == 0)
            {
                // The same import rule for the _xlpm. prefix, checked here with StartsWith.
                if (!forcelyUndefinedExpr && IsImporting && symbol.StartsWith("_xlpm."))
                    return new GrapeCity.CalcEngine.EvaluatedNameExpression(symbol.Substring(6), false);

                DefinedName definedName = workbook._names.CreateInternal(symbol, null, null, null, 0, 0, null);
                if (definedName != null)
                {
                    RangeReference rangeReference = new RangeReference();
                    // In A1 mode, a symbol such as R2C3 that parses as an R1C1 reference gets a
                    // name whose expression is flagged IncompletedExpr.
                    if (a1Reference)
                    {
                        if (TryParseR1C1ReferenceInternal(symbol, ref rangeReference))
                        {
                            var expr = new DefinedNameExpression<DefinedName>(definedName);
                            expr._exprFlags |= GrapeCity.CalcEngine.ExpressionFlags.IncompletedExpr;
                            return expr;
                        }
                    }
                    else if (TryParseA1ReferenceInternal(symbol, 0, 0, ref rangeReference) && rangeReference.IsValid())
                        definedName._flags |= DefinedName.DefinedNameFlags.BuiltIn;
                    return new DefinedNameExpression<DefinedName>(definedName);
                }
            }
            // Reached when IsValidName is non-zero or CreateInternal returns null.
            return base.GetUndefinedExpression(symbol, forcelyUndefinedExpr);
        }
    }
}
