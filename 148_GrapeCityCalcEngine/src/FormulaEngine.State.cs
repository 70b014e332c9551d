using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The state of a formula engine: culture and separators, resolvers, the sheet and cell that
    /// relative references are read against, and the parse and unparse options.
    /// </summary>
    public partial class FormulaEngine
    {
        internal static readonly CultureInfo InvariantCultureInfo = CultureInfo.InvariantCulture;

        /// <summary>
        /// Texts of the errors, indexed by <see cref="CalcError"/>.
        /// </summary>
        internal static readonly string[] ERROR_2_STRING_MAP =
        {
            "", "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A", "#GETTING_DATA", "#SPILL!",
            "#CONNECT!", "#BLOCKED!", "#UNKNOWN!", "#FIELD!", "#CALC!", "#BUSY!", "#SPILL!", "#NAME?", "#N/A", "#EXTERNAL!",
            "#VALUE!", "#VALUE!", "#VALUE!",
            // 23..34: the errors the spreadsheet engine (154) raises itself show as #VALUE!, as NoValue..Error above do.
            "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!", "#VALUE!",
        };

        private static _ICalcEngineLanguagePackage _defaultLanguagePackage;
        private static FormulaEngine _defaultInternal;

        /// <summary>
        /// The engine that contexts without their own one parse and unparse with.
        /// </summary>
        internal static FormulaEngine DefaultInternal => _defaultInternal ?? (_defaultInternal = new FormulaEngine());

        internal static void SetDefaultLanguagePackage(_ICalcEngineLanguagePackage languagePackage)
        {
            _defaultLanguagePackage = languagePackage;
        }

        // culture
        internal CultureInfo _culture;
        private CultureInfo _defaultCulture;
        private int _g;
        internal char _decimalSeparator;
        internal char _listSeparator;
        internal char _rowSeparator;
        internal char _columnSeparator;

        // scratch buffers of Unparse and of the column-name parsers
        private readonly StringBuilder _h = new StringBuilder();
        private readonly int[] _i = new int[8];

        // symbol, function and operator resolvers with their counts and "any registered" flags
        private ISymbolResolver[] _l;
        private int _o;
        private bool _r;
        private IFunctionResolver[] _k;
        private int _n;
        private bool _q;
        private IOperatorResolver[] _m;
        private int _p;
        private bool _s;

        internal _ICalcEngineLanguagePackage _languagePackage;
        internal _ICalcEngineLanguagePackage _invariantLanguagePackage;

        internal bool _isA1Reference = true;
        public bool IsA1Reference { get => _isA1Reference; set => _isA1Reference = value; }
        internal bool _enableDynamicArray;
        internal bool _enableFieldValue;
        internal bool _allowTableFunction;
        internal bool _allowActiveSheetPrefix;
        internal bool _isUnboundR1C1RangeAsRef;
        // Strict R1C1 bounds: an R1C1 reference past the sheet's edge parses as #REF! instead of wrapping round.
        internal void StrictR1C1Boundary() => _isUnboundR1C1RangeAsRef = true;
        internal void UnstrictR1C1Boundary() => _isUnboundR1C1RangeAsRef = false;
        internal bool _isUnparsingParameters;
        internal bool _requiredQuoteSingle;
        // true while the implicit intersection operator '@' is written back into unparsed formulas
        internal bool _x;
        internal ICalcWorksheet _cellExportedWorksheet;

        private IReferenceSource _referenceSource;
        private int _contextRow;
        private int _contextColumn;
        internal ContextState[] _contextStack = new ContextState[4];
        internal int _contextDepth;

        internal struct ContextState
        {
            internal IReferenceSource Source;
            internal int Row;
            internal int Column;
            internal bool IsA1Reference;
        }

        public FormulaEngine()
            : this(_defaultLanguagePackage, _defaultLanguagePackage, false, false, true)
        {
        }

        internal FormulaEngine(_ICalcEngineLanguagePackage languagePackage, _ICalcEngineLanguagePackage invariantLanguagePackage, bool enableDynamicArray, bool reserveWhitespaces, bool supportCellReference)
        {
            _languagePackage = languagePackage;
            _invariantLanguagePackage = invariantLanguagePackage;
            _enableDynamicArray = enableDynamicArray;
            ReserveWhitespaces = reserveWhitespaces;
            SupportCellReference = supportCellReference;
            _x = enableDynamicArray;
            SetCulture(CultureInfo.InvariantCulture);
        }

        #region context

        /// <summary>
        /// The sheet that references without a sheet name refer to.
        /// </summary>
        public IReferenceSource ReferenceSource
        {
            get => _referenceSource;
            set => _referenceSource = value;
        }

        /// <summary>
        /// The cell that relative references are counted from.
        /// </summary>
        public int ContextRow
        {
            get => _contextRow;
            set => _contextRow = value;
        }

        public int ContextColumn
        {
            get => _contextColumn;
            set => _contextColumn = value;
        }

        /// <summary>
        /// The size of the context sheet, or 0 when there is none.
        /// </summary>
        internal int RowCount => _referenceSource?.RowCount ?? 0;
        internal int ColumnCount => _referenceSource?.ColumnCount ?? 0;

        /// <summary>
        /// Makes source and cell the context until the matching <see cref="ExitContext"/>. The cell defaults to the
        /// first row or column (154's callers that leave them out set ContextRow/ContextColumn afterwards).
        /// </summary>
        public void EnterContext(IReferenceSource source, int row = 0, int column = 0)
        {
            EnterContext(source, row, column, _isA1Reference);
        }

        /// <summary>
        /// As <see cref="EnterContext(IReferenceSource, int, int)"/>, reading references in A1 style or
        /// R1C1 style until the matching <see cref="ExitContext"/>.
        /// </summary>
        internal void EnterContext(IReferenceSource source, int row, int column, bool isA1Reference)
        {
            if (_contextDepth == _contextStack.Length)
                Array.Resize(ref _contextStack, _contextDepth << 1);
            _contextStack[_contextDepth++] = new ContextState { Source = _referenceSource, Row = _contextRow, Column = _contextColumn, IsA1Reference = _isA1Reference };
            _isA1Reference = isA1Reference;
            _referenceSource = source;
            _contextRow = row;
            _contextColumn = column;
        }

        public void ExitContext()
        {
            if (_contextDepth == 0)
                return;
            var state = _contextStack[--_contextDepth];
            _contextStack[_contextDepth] = default(ContextState);
            _referenceSource = state.Source;
            _contextRow = state.Row;
            _contextColumn = state.Column;
            _isA1Reference = state.IsA1Reference;
        }

        #endregion

        #region options

        /// <summary>
        /// Keeps the whitespace of the formula text on the parsed expressions, so unparsing gives it back.
        /// </summary>
        public bool ReserveWhitespaces { get; set; }

        public bool SupportCellReference { get; set; }

        public bool IsImporting { get; private set; }

        public bool IsExporting { get; set; }

        /// <summary>
        /// Turns on <see cref="IsExporting"/> while the formulas of source are unparsed for a file; gives the previous
        /// setting, which <see cref="StopExportProcessing"/> puts back.
        /// </summary>
        internal bool StartExportProcessing(IReferenceSource source)
        {
            bool old = IsExporting;
            IsExporting = true;
            return old;
        }

        internal void StopExportProcessing(bool oldExportProcessing)
        {
            IsExporting = oldExportProcessing;
        }

        internal bool IsRequireExchangeableFormula { get; set; }

        internal bool IsRequiredFullSyntax { get; set; }

        // Set around Unparse by DefinedName.GetRefersTo (true for CellRangeDataSource names); no unparse path reads it
        internal bool AllowReferenceReorder { get; set; }

        internal bool IsRowHeaderExported { get; set; }

        internal bool IsColumnHeaderExported { get; set; }

        internal bool IsColumnFooterExported { get; set; }

        internal bool IsProcessingDefinedName { get; set; }

        // The defined name whose formula is being parsed (null for a name not made yet).
        internal IDefinedName _processingDefineNameObj;

        internal void StartProcessingDefinedName(IDefinedName definedName)
        {
            IsProcessingDefinedName = true;
            _processingDefineNameObj = definedName;
        }

        internal void StopProcessingDefinedName()
        {
            IsProcessingDefinedName = false;
            _processingDefineNameObj = null;
        }

        internal bool IsUnsupportedWorkbookDefinedName { get; set; }

        internal bool IndexesWrappingEnabled { get; set; }

        internal bool AutoDetectStructuredReferenceObject { get; set; }

        internal bool AllowUndefinedStructuredObject { get; set; }

        /// <summary>
        /// Offsets added to relative references when a formula is unparsed for another cell.
        /// </summary>
        internal int TranslatedRowCount { get; set; }
        internal int TranslatedColumnCount { get; set; }
        internal int ContextTranslatedRowCount { get; set; }
        internal int ContextTranslatedColumnCount { get; set; }
        internal int AbsTranslatedRowCount { get; set; }
        internal int AbsTranslatedColumnCount { get; set; }

        #endregion

        #region parse

        /// <summary>
        /// Parses formula text (with or without a leading '=' when detectFormulaSymbol is set) into
        /// an expression; false when the text is no valid formula.
        /// </summary>
        public unsafe bool Parse(string formula, out Expression expression, bool detectFormulaSymbol = false)
        {
            if (string.IsNullOrEmpty(formula))
            {
                expression = null;
                return false;
            }
            fixed (char* p = formula)
                return Parse(p, formula.Length, out expression, false, detectFormulaSymbol);
        }

        internal unsafe bool Parse(char* formula, int formulaLength, out Expression expression)
        {
            return Parse(formula, formulaLength, out expression, false, false);
        }

        /// <summary>
        /// The sheet a reference being parsed lands on: the sheet before its '!' when one precedes
        /// it, otherwise the context sheet.
        /// </summary>
        private IReferenceSource GetContextReferenceSource(Expression[] exprStack, int opCount, Token[] tokenStack, int tokenCount)
        {
            if (opCount > 0 && exprStack[opCount - 1]._exprType == ExpressionTypes.ReferenceSource
                && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.OperatorInfix && tokenStack[tokenCount].SubType == TokenSubType.ReferenceSource)
                return ((ConstantExpression<IReferenceSource>)exprStack[opCount - 1]).ConstantValue;
            return _referenceSource;
        }

        /// <summary>
        /// True when an R1C1 range, placed at the context cell, lies (partly) outside the sheet.
        /// </summary>
        private bool IsReferenceError(ref RangeReference rangeRef)
        {
            var range = rangeRef.ToAbsolute(_contextRow, _contextColumn);
            int rows = RowCount == 0 ? 1048576 : RowCount, columns = ColumnCount == 0 ? 16384 : ColumnCount;
            bool Outside(ref CellReference cell) => !cell.IsEmpty()
                && ((cell._row != -1 && (cell._row < 0 || cell._row >= rows)) || (cell._column != -1 && (cell._column < 0 || cell._column >= columns)));
            return Outside(ref range._topLeft) || Outside(ref range._bottomRight);
        }

        /// <summary>
        /// Reads an error text such as "#N/A" (or its localized name) into its error; None when the
        /// text is no error.
        /// </summary>
        internal static CalcError ParseCalcError(string text, _ICalcEngineLanguagePackage languagePackage = null)
        {
            if (string.IsNullOrEmpty(text) || text[0] != '#')
                return CalcError.None;
            for (int i = 1; i < ERROR_2_STRING_MAP.Length && i <= (int)CalcError.External; i++)
            {
                if (string.Equals(ERROR_2_STRING_MAP[i], text, StringComparison.OrdinalIgnoreCase))
                    return (CalcError)i;
            }
            return CalcError.None;
        }

        #endregion
    }
}
