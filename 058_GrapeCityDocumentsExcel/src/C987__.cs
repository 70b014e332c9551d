/*
 * Wraps one formula's text and parsed token tree, converting lazily between them and caching facts
 * derived from the tree, such as which functions it calls, which axes its references move along,
 * and which sheets and ranges it touches. Either form can be the starting point: Parsed parses the
 * text on demand, and FormulaTextValue serializes the tree on demand. Edit methods change tree
 * tokens in place and then call ResetCaches or ClearGroups, so derived data is rebuilt on the next
 * read. BuildRangeGroups sorts the evaluator's referenced ranges into per-sheet SheetRanges
 * buckets, which the Get*Ranges methods read. SheetRanges and ReferenceBinding carry that data and
 * retarget themselves when the formula is copied to another sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 1591
namespace GrapeCity.Documents.Excel
{
    internal class FormulaBody : ITableSpec
    {
        private FormulaEngine _engine;

        /// <summary>
        /// Cached rendering used by FormatCell for non-default formats. It is reused while its
        /// escape and quoting settings match, and ResetCaches drops it.
        /// </summary>
        private FragmentBuilder _fragments;

        /// <summary>
        /// Formula text. It may be null while only the tree exists. ResetCaches nulls it so
        /// FormulaTextValue re-serializes it from the edited tree.
        /// </summary>
        private string _formula;

        /// <summary>
        /// Nullable flags below are lazy caches: null means not computed yet.
        /// </summary>
        private bool? _usingRangeFunction;

        private bool? _isUnderArrayFormulaRange;

        private bool? _hasSpecialFunctions;

        /// <summary>
        /// Formula context kind. A constructor that parses replaces it with the kind the parser
        /// reports.
        /// </summary>
        private readonly FormulaContext3 _kind;

        private bool? _isSubTotal;

        private bool? _isAggregateFunction;

        private SelectionScope? _rangeAxes;

        private ArrayFormulaAnalyzer _parser;

        private Formula2 _evaluator;

        /// <summary>
        /// Four lists that BuildRangeGroups fills together. Reading any one of them through its
        /// property fills all four.
        /// </summary>
        private List<SheetRanges> _rangeGroups;

        private List<CellReference> _cellRef;

        private List<SheetRemapper> _extraRefs;

        private List<FormulaRef> _spans;

        /// <summary>
        /// Reference bindings computed once by GetBindings and kept until ResetCaches.
        /// </summary>
        private IList<ReferenceBinding> _bindings;

        /// <summary>
        /// Lower-case function names checked after ToLower in RewriteFormulaForSheetCopy. When one
        /// cell reference expands into several ranges, these functions take the ranges as separate
        /// arguments instead of one union.
        /// </summary>
        private static readonly string[] aggregateFunctionNames = new[] { "sum", "count", "average", "max", "min", "product", "stddev", "stddevp", "var", "varp" };

        public bool HasSpecialFunctions
        {
            get
            {
                // The tree is scanned once for a function whose Qualifier reports IsVolatile2, and
                // the answer is kept until the field is cleared.
                if (!_hasSpecialFunctions.HasValue)
                {
                    _hasSpecialFunctions = false;
                    foreach (FunctionToken spa in Parsed.GetNodes<FunctionToken>())
                    {
                        if (spa.Qualifier != null && spa.Qualifier.IsVolatile2)
                        {
                            _hasSpecialFunctions = true;
                            break;
                        }
                    }
                }

                return _hasSpecialFunctions.Value;
            }
        }

        public ArrayFormulaAnalyzer Parsed
        {
            get
            {
                // Parsing happens only when there is text and no tree yet. The tree is parsed at
                // row 0, column 0 with the stored kind, and the result is cached by the engine.
                if (_parser == null && _formula != null)
                {
                    try
                    {
                        _parser = _engine.ParseAndCache(_formula, new FormulaOptions2(_engine.Workbook3, 0, 0, _kind, true, false, false, false, null));
                    }
                    catch (InvalidFormulaException e)
                    {
                        // Parse failures are rethrown with a fixed prefix, and the parser's
                        // message is kept inside the brackets.
                        throw new InvalidFormulaException($"The formula is invalid! [{e.Message}]");
                    }
                }

                return _parser;
            }

            set
            {
                // Assigning the same tree instance does nothing. A different tree resets every
                // cache, including the text, so FormulaTextValue then serializes the new tree.
                if ((object)_parser != (object)value)
                {
                    _parser = value;
                    ResetCaches();
                }
            }
        }

        public Formula2 Context
        {
            get
            {
                // The evaluator is built from the current text, tree, workbook and kind, and is
                // reused until ResetCaches nulls it. BuildRangeGroups reads its Graph.
                if (_evaluator == null)
                {
                    _evaluator = new Formula2(FormulaTextValue, Parsed, _engine.Workbook3, null, _kind);
                }

                return _evaluator;
            }
        }

        public string FormulaTextValue
        {
            get
            {
                // Text is produced from the tree only when the text is missing. It is serialized
                // in File format at row 0, column 0, so relative references are written as seen
                // from the top-left cell.
                if (_formula == null && _parser != null)
                {
                    _formula = _engine.SerializeFormula(_parser, new FormulaCell(_engine.Workbook3, 0, 0, true, FormulaFormat.File, null, false, false, false, null));
                }

                return _formula;
            }
        }

        public bool UsesRangeFunction
        {
            get
            {
                if (!_usingRangeFunction.HasValue)
                {
                    _usingRangeFunction = false;
                    // A FunctionToken matches if its name is in FunctionTable.RangeFunctions or if
                    // it is an operator token whose Operator is Range. Other token kinds are
                    // skipped by the cast.
                    foreach (FormulaToken2 spa in Parsed.GetNodes<FormulaToken2>())
                    {
                        FunctionToken function = spa as FunctionToken;
                        if (function != null && (GrapeCity.Documents.Excel.Functions.FunctionTable.RangeFunctions.Contains(function.FunctionName) || function.Operator == BinaryOperatorKind.Range))
                        {
                            _usingRangeFunction = true;
                            break;
                        }
                    }
                }

                return _usingRangeFunction.Value;
            }
        }

        public bool HasSubtotal
        {
            get
            {
                if (!_isSubTotal.HasValue)
                {
                    _isSubTotal = false;
                    foreach (FormulaToken2 tmq in Parsed.GetNodes<FormulaToken2>())
                    {
                        // The name comparison is exact and case-sensitive, so only the upper-case
                        // spelling "SUBTOTAL" sets the flag.
                        if (tmq is FunctionToken && ((FunctionToken)tmq).FunctionName == "SUBTOTAL")
                        {
                            _isSubTotal = true;
                            break;
                        }
                    }
                }

                return _isSubTotal.Value;
            }
        }

        public bool HasAggregate
        {
            get
            {
                if (!_isAggregateFunction.HasValue)
                {
                    _isAggregateFunction = false;
                    foreach (FormulaToken2 tmq in Parsed.GetNodes<FormulaToken2>())
                    {
                        // Exact, case-sensitive match on "AGGREGATE", cached in the same way as
                        // HasSubtotal.
                        if (tmq is FunctionToken && ((FunctionToken)tmq).FunctionName == "AGGREGATE")
                        {
                            _isAggregateFunction = true;
                            break;
                        }
                    }
                }

                return _isAggregateFunction.Value;
            }
        }

        public bool HasSubtotalOrAggregate => HasSubtotal || HasAggregate;

        public bool IsRootFlagged
        {
            get
            {
                // True only when the whole formula is a single range token whose reference reports
                // IsRange. A range nested inside a function does not count.
                return Parsed.Root is CellRangeToken && ((CellRangeToken)Parsed.Root).Reference.IsRange;
            }
        }

        public bool IsLocalOnly
        {
            get
            {
                // Any non-default kind answers false without touching the cache.
                if (_kind != default(FormulaContext3))
                {
                    return false;
                }

                if (!_isUnderArrayFormulaRange.HasValue)
                {
                    // Cached as true when the text has no "!" sheet separator and the tree's
                    // HasNodes is false. Reading the text may serialize the tree first.
                    _isUnderArrayFormulaRange = !FormulaTextValue.Contains("!") && !IsPlainFormula;
                }

                return _isUnderArrayFormulaRange.Value;
            }
        }

        public FormulaContext3 Kind => _kind;

        public bool IsArrayFormula => _kind == FormulaContext3.ArrayFormula;

        public bool IsDynamicArray => _kind == FormulaContext3.DynamicArray;

        public bool HasMarkedNodes => Parsed.IsSingleCellArray;

        public bool HasOpenNodes => Parsed.IsResolved;

        public SelectionScope RangeAxes
        {
            get
            {
                if (!_rangeAxes.HasValue)
                {
                    // Starts at None and ORs in Row or Column for each range token that has a
                    // relative row or column. A formula with no range tokens therefore stays None,
                    // and one relative reference with both parts relative gives Row | Column.
                    var spa = SelectionScope.None;
                    foreach (CellRangeToken tmq in Parsed.GetNodes<CellRangeToken>())
                    {
                        if (tmq.Reference.IsRowRelative)
                        {
                            spa |= SelectionScope.Row;
                        }

                        if (tmq.Reference.IsColumnRelative)
                        {
                            spa |= SelectionScope.Column;
                        }
                    }

                    _rangeAxes = spa;
                }

                return _rangeAxes.Value;
            }
        }

        public List<SheetRanges> RangeGroups
        {
            get
            {
                if (_rangeGroups == null)
                {
                    // BuildRangeGroups fills all four lists at once. The null check only decides
                    // whether to rebuild, so ClearGroups, which nulls two of them, still causes a
                    // full rebuild here.
                    BuildRangeGroups();
                }

                return _rangeGroups;
            }
        }

        public List<CellReference> CellRefs
        {
            get
            {
                if (_cellRef == null)
                {
                    BuildRangeGroups();
                }

                return _cellRef;
            }
        }

        public List<SheetRemapper> ExtraRefs
        {
            get
            {
                if (_extraRefs == null)
                {
                    BuildRangeGroups();
                }

                return _extraRefs;
            }
        }

        public List<FormulaRef> Spans
        {
            get
            {
                if (_spans == null)
                {
                    BuildRangeGroups();
                }

                return _spans;
            }
        }

        public IEnumerable<int> ReferencedIds
        {
            get
            {
                // A fresh set on each call collects every positive SheetIndex from range, name,
                // function and table tokens. Zero is never added, and repeats collapse to a single
                // entry.
                var spa = new HashSet<int>();
                foreach (CellRangeToken tmq in Parsed.GetNodes<CellRangeToken>())
                {
                    if (tmq.Reference.SheetIndex > 0)
                    {
                        spa.Add(tmq.Reference.SheetIndex);
                    }
                }

                foreach (NameToken wp in Parsed.GetNodes<NameToken>())
                {
                    if (wp.SheetIndex > 0)
                    {
                        spa.Add(wp.SheetIndex);
                    }
                }

                foreach (FunctionToken cnj in Parsed.GetNodes<FunctionToken>())
                {
                    if (cnj.SheetIndex > 0)
                    {
                        spa.Add(cnj.SheetIndex);
                    }
                }

                foreach (TableReferenceToken sdt in Parsed.GetNodes<TableReferenceToken>())
                {
                    if (sdt.SheetIndex > 0)
                    {
                        spa.Add(sdt.SheetIndex);
                    }
                }

                return spa;
            }
        }

        public IEnumerable<CellReference> RefNodes
        {
            get
            {
                // Lazy projection: the tree is walked each time the result is enumerated.
                return Parsed.GetNodes<CellRangeToken>().Select(a => a.Reference);
            }
        }

        public bool HasPendingRefs
        {
            get
            {
                // True when at least one range reference in the tree carries the IsError state.
                return RefNodes.Any(a => a.IsError);
            }
        }

        public bool IsPlainFormula => Parsed.HasNodes;

        public FormulaBody(FormulaEngine workbook, string formula, FormulaContext3 kind, bool isParse = true)
        {
            _engine = workbook;
            _formula = formula;
            _kind = kind;
            if (isParse)
            {
                try
                {
                    // Eager parse. Afterwards _kind is taken from the parser, so the kind passed
                    // in can be replaced. With isParse false, parsing waits until Parsed is first
                    // read.
                    _parser = _engine.ParseAndCache(_formula, new FormulaOptions2(_engine.Workbook3, 0, 0, _kind, true, false, false, false, null));
                }
                catch (InvalidFormulaException e)
                {
                    throw new InvalidFormulaException($"The formula is invalid! [{e.Message}]");
                }

                _kind = _parser.Kind;
            }
        }

        /// <summary>
        /// Takes an already parsed tree together with its text. The kind comes from the tree, and
        /// no parse happens.
        /// </summary>
        public FormulaBody(FormulaEngine workbook, string formula, ArrayFormulaAnalyzer parser)
        {
            _engine = workbook;
            _formula = formula;
            _parser = parser;
            _kind = parser.Kind;
        }

        public bool ReferencesAnyName(HashSet<string> names)
        {
            // Defined names are matched with the set's own comparer. Function names are then
            // compared case-insensitively against every entry, so this pass is linear in the size
            // of the set.
            foreach (NameToken sp in Parsed.GetNodes<NameToken>())
            {
                if (names.Contains(sp.Name))
                {
                    return true;
                }
            }

            foreach (FunctionToken function in Parsed.GetNodes<FunctionToken>())
            {
                if (names.Any(name => string.Equals(name, function.FunctionName, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops only the range groups and extra references, which makes the next group read
        /// rebuild all four lists while text, tree and other caches stay. Used when reference
        /// targets change but the tree shape does not.
        /// </summary>
        public void ClearGroups()
        {
            _rangeGroups = null;
            _extraRefs = null;
        }

        /// <summary>
        /// Full invalidation after the tree has been edited or replaced.
        /// </summary>
        public void ResetCaches()
        {
            // If no tree exists yet, the text is parsed first. Otherwise nulling _formula below
            // would leave neither form to rebuild from.
            if (_parser == null && _formula != null)
            {
                try
                {
                    _parser = _engine.ParseAndCache(_formula, new FormulaOptions2(_engine.Workbook3, 0, 0, _kind, true, false, false, false, null));
                }
                catch (InvalidFormulaException e)
                {
                    throw new InvalidFormulaException("The formula is invalid! [" + e.Message + "]");
                }
            }

            // The tree is kept and everything derived from it is dropped, so text, rendering,
            // evaluator, groups, bindings and several cached flags are recomputed on the next
            // access.
            _formula = null;
            _fragments = null;
            _evaluator = null;
            _rangeGroups = null;
            _extraRefs = null;
            _cellRef = null;
            _spans = null;
            _usingRangeFunction = default;
            _isUnderArrayFormulaRange = default;
            _rangeAxes = default;
            _bindings = null;
        }

        /// <summary>
        /// Expands a sheet span into sheet names in workbook order. A single sheet, with no end
        /// name, is returned as given without a lookup. Example: a span whose ends sit at positions
        /// 1 and 3 yields the names at positions 1, 2 and 3.
        /// </summary>
        private IEnumerable<string> _GetSheetNames(string begInclusiveName, string endInclusiveName)
        {
            if (endInclusiveName == null)
            {
                yield return begInclusiveName;
                yield break;
            }

            var worksheetBeg = _engine.Workbook3.Sheets[begInclusiveName];
            var worksheetEnd = _engine.Workbook3.Sheets[endInclusiveName];

            var indexBeg = _engine.Workbook3.Sheets.IndexOf(worksheetBeg);
            var indexEnd = _engine.Workbook3.Sheets.IndexOf(worksheetEnd);
            // If either end is not found, a single null is yielded. BuildRangeGroups turns it into
            // the empty key, whose group has no sheet scope.
            if (indexBeg == -1 || indexEnd == -1)
            {
                yield return null;
                yield break;
            }

            // Inclusive walk from the start position. If the start sits after the end, nothing is
            // yielded and the reference lands in no group.
            for (var i = indexBeg; i <= indexEnd; i++)
            {
                yield return _engine.Workbook3.Sheets[i].Name;
            }
        }

        /// <summary>
        /// Rebuilds the four reference lists from the evaluator's calc graph. References are
        /// grouped per sheet name and classified by how they move when the formula is placed
        /// elsewhere.
        /// </summary>
        public void BuildRangeGroups()
        {
            CalcSnapshot snapshot = Context.Graph;
            var rangeCache = new Dictionary<string, SheetRanges>();
            _rangeGroups = new List<SheetRanges>();
            _cellRef = new List<CellReference>();
            _extraRefs = new List<SheetRemapper>();
            _spans = new List<FormulaRef>();

            foreach (CalcReferenceBase calcReference in snapshot.Values)
            {
                foreach (CellReference reference in calcReference.Ranges)
                {
                    // References with a positive SheetIndex are kept whole in CellRefs and are not
                    // grouped by sheet.
                    if (reference.SheetIndex > 0)
                    {
                        _cellRef.Add(reference);
                        continue;
                    }

                    CellRange4 range = default;
                    RangeBounds2 bounds = default;
                    // A reference counts as a whole span only when both the Column and Row flags
                    // are set and it is relative. The absolute test below is made first, so an
                    // absolute reference goes to spanRanges even if it has both flags.
                    bool isWholeSpan = (reference.Flags & ReferenceFlags.Column) == ReferenceFlags.Column && (reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row && reference.IsRelative;
                    if (reference.IsAbsolute || isWholeSpan)
                    {
                        range.Row = reference.Row;
                        range.Column = reference.Column;
                        // Counts are inclusive. For example, Row 2 and LastRow 5 give RowCount 4.
                        range.RowCount = reference.LastRow - range.Row + 1;
                        range.ColumnCount = reference.LastColumn - range.Column + 1;
                    }
                    else
                    {
                        // The fields of a relative reference are copied into RangeBounds2 in this
                        // exact arrangement. Each Has* edge flag is set from whether the matching
                        // reference part is fixed rather than relative.
                        bounds = new RangeBounds2
                        {
                            FirstRow = reference.Column,
                            LastRow = reference.Row,
                            FirstColumn = reference.LastColumn + 1,
                            LastColumn = reference.LastRow + 1
                        };
                        bounds.HasTop = !reference.IsColumnRelative;
                        bounds.HasLeft = !reference.IsLastColumnRelative;
                        bounds.HasBottom = !reference.IsRowRelative;
                        bounds.HasRight = !reference.IsLastRowRelative;
                    }

                    foreach (var sheetName in _GetSheetNames(reference.SheetName, reference.EndSheetName))
                    {
                        // A null name, which means no sheet or an unresolved span, is keyed as the
                        // empty string. That group keeps a null sheetScope.
                        string s = sheetName ?? string.Empty;

                        SheetRanges group;
                        if (!rangeCache.TryGetValue(s, out group))
                        {
                            group = new SheetRanges();
                            if (!string.IsNullOrEmpty(s))
                            {
                                // A group's sheet is looked up once, when its group is first
                                // created. All later references to the same name reuse that cache
                                // entry.
                                group.sheetScope = _engine.Workbook3.GetSheet(s, true);
                            }

                            rangeCache.Add(s, group);
                        }

                        // Each reference is added to one of the three lists, using the same
                        // classification as above, in every sheet its span covers.
                        if (reference.IsAbsolute)
                        {
                            group.spanRanges.Add(range);
                        }
                        else if (isWholeSpan)
                        {
                            group.anchorRanges.Add(range);
                        }
                        else
                        {
                            group.rectRanges.Add(bounds);
                        }
                    }
                }
            }

            _rangeGroups.AddRange(rangeCache.Values);

            // With no dependencies, both the extra-reference list and the spans list stay empty
            // but non-null, so their properties do not trigger another build.
            if (snapshot.Dependencies == null || snapshot.Dependencies.Length == 0)
            {
                return;
            }

            foreach (FormulaRef dependency in snapshot.Dependencies)
            {
                // Dependencies with a positive SheetIndex go to Spans unchanged. The others become
                // SheetRemapper entries tagged with their local name and bound to their sheet when
                // one is named.
                if (dependency.SheetIndex > 0)
                {
                    _spans.Add(dependency);
                    continue;
                }

                var remapper = new SheetRemapper { Tag = dependency.LocalName };
                if (!string.IsNullOrEmpty(dependency.SheetName))
                {
                    remapper.Sheet = _engine.Workbook3.GetSheet(dependency.SheetName, true);
                }

                _extraRefs.Add(remapper);
            }
        }

        public string FormatCell(IWorksheet3 sheet, int row, int column, bool fixRefRange, FormulaFormat formulaStyle = FormulaFormat.General, bool escape = true, bool useR1C1Format = false, bool hideDummyFunction = false, bool isFormatAsJson = false)
        {
            // Default-format path: nothing is cached. The tree is serialized against the cell's
            // current formula text at the given position on every call.
            if (formulaStyle == default(FormulaFormat))
            {
                var formula = sheet.GetCellFormulaText(row, column);

                return _engine.SerializeFormula(Parsed, new FormulaCell(_engine.Workbook3, row, column, fixRefRange, formulaStyle, formula, useR1C1Format, hideDummyFunction, isFormatAsJson, null));
            }

            // JSON output turns on quoting. The cached builder is rebuilt only when escape or
            // quoting differs from the cached one. Other arguments take effect only on a rebuild,
            // while row and column are applied on each call through ToText.
            bool quoted = formulaStyle == FormulaFormat.Json;
            if (_fragments == null || _fragments.IsEscaped != escape || _fragments.IsQuoted != quoted)
            {
                _fragments = new FragmentBuilder();
                _fragments.IsEscaped = escape;
                _fragments.IsQuoted = quoted;
                _engine.WriteFormula(_fragments, Parsed, new FormulaCell(_engine.Workbook3, row, column, fixRefRange, formulaStyle, null, false, hideDummyFunction, isFormatAsJson, null));
                // XML escaping is applied once, to the cached fragments, and not on every render.
                if (_fragments.IsEscaped)
                {
                    _fragments.EscapeXmlText();
                }
            }

            return _fragments.ToText(row, column);
        }

        public IEnumerable<string> CollectNames()
        {
            var spa = new HashSet<string>();
            // Parsed is null when there is neither text nor tree, and the result is then an empty
            // set. Table names are returned without repeats.
            if (Parsed != null)
            {
                foreach (TableReferenceToken tmq in Parsed.GetNodes<TableReferenceToken>())
                {
                    spa.Add(tmq.TableName);
                }
            }

            return spa;
        }

        public void RenameSheet(string oldName, string newName)
        {
            bool changed = false;
            // NameToken entries whose Name equals oldName exactly are renamed, unless NeedsPrefix
            // is set. Caches are reset only if at least one token changed.
            foreach (NameToken tef in Parsed.GetNodes<NameToken>())
            {
                if (tef.Name == oldName && !tef.NeedsPrefix)
                {
                    tef.Name = newName;
                    changed = true;
                }
            }

            if (changed)
            {
                ResetCaches();
            }
        }

        public List<string> SheetNames
        {
            get
            {
                // Distinct NameToken names. The list is built from a hash set, so its order is not
                // defined.
                var spA = new HashSet<string>();
                foreach (NameToken item in Parsed.GetNodes<NameToken>())
                {
                    spA.Add(item.Name);
                }

                return spA.ToList();
            }
        }

        public bool ShiftRows(int opType, string sheetName, IDictionary<string, int> indexes)
        {
            var changed = false;

            // Looks for any range token with SheetIndex 0 that starts or ends on the given sheet.
            // Finding one only forces a group rebuild and does not affect the return value.
            foreach (CellRangeToken tef in Parsed.GetNodes<CellRangeToken>())
            {
                if (tef.Reference.SheetIndex == 0)
                {
                    if (tef.Reference.SheetName == sheetName || tef.Reference.EndSheetName == sheetName)
                    {
                        changed = true;
                        break;
                    }
                }
            }
            // The tree applies the operation through IndexInNamedRange, which returns how many
            // entries changed. The method returns true only when that count is positive.
            var changedCount = Parsed.IndexInNamedRange(opType, indexes);
            if (changed || changedCount > 0)
            {
                ClearGroups();
            }

            return changedCount > 0;
        }

        public bool ApplyNameChange(string sheetName, string oldArea, string newArea, IDictionary<string, int> indexes)
        {
            // ReplaceReference returns a level. A value of 2 or more means the tree changed enough
            // to need a full reset, 1 needs only a group rebuild, and 0 means nothing changed.
            var opType = Parsed.ReplaceReference(sheetName, oldArea, newArea, indexes);
            if (opType >= 2)
            {
                ResetCaches();
            }
            else if (opType > 0)
            {
                ClearGroups();
            }

            return opType > 0;
        }

        public void ReplaceSheetName(string oldName, string newName)
        {
            bool changed = false;
            // Only range tokens with SheetIndex 0 are considered. Start and end sheet names are
            // renamed separately, so a span such as old:other changes only its start.
            foreach (CellRangeToken tef in Parsed.GetNodes<CellRangeToken>())
            {
                if (tef.Reference.SheetIndex != 0)
                {
                    continue;
                }

                // A reference that already names newName also counts as a change, so caches are
                // reset even if no rename happens in this call.
                if (tef.Reference.SheetName == newName || tef.Reference.EndSheetName == newName)
                {
                    changed = true;
                }

                if (tef.Reference.SheetName == oldName)
                {
                    tef.Reference.SheetName = newName;
                    changed = true;
                }

                if (tef.Reference.EndSheetName == oldName)
                {
                    tef.Reference.EndSheetName = newName;
                    changed = true;
                }
            }

            if (changed)
            {
                ResetCaches();
            }
        }

        public bool ReferencesSheet(string sheetName)
        {
            bool found = false;
            foreach (CellRangeToken tef in Parsed.GetNodes<CellRangeToken>())
            {
                // The loop runs over every range token without stopping early. The result is true
                // if any start or end sheet name matches exactly.
                if (tef.Reference.SheetName == sheetName || tef.Reference.EndSheetName == sheetName)
                {
                    found = true;
                }
            }

            return found;
        }

        public void RenameName(string oldName, string newName)
        {
            bool changed = false;
            foreach (TableReferenceToken resTable in Parsed.GetNodes<TableReferenceToken>())
            {
                // Table tokens are renamed by exact, case-sensitive match on the table name.
                if (resTable.TableName == oldName)
                {
                    resTable.TableName = newName;
                    changed = true;
                }
            }

            if (changed)
            {
                ResetCaches();
            }
        }

        public void RenameNameTarget(string tableName, string oldColumn, string newColumn)
        {
            bool changed = false;
            foreach (TableReferenceToken resTable in Parsed.GetNodes<TableReferenceToken>())
            {
                if (resTable.TableName != tableName)
                {
                    continue;
                }

                // Start and end columns are checked separately. A reference whose two ends are
                // both oldColumn is renamed at both ends.
                if (resTable.ColumnStart == oldColumn)
                {
                    resTable.ColumnStart = newColumn;
                    changed = true;
                }

                if (resTable.ColumnEnd == oldColumn)
                {
                    resTable.ColumnEnd = newColumn;
                    changed = true;
                }
            }

            if (changed)
            {
                ResetCaches();
            }
        }

        public void ResolveRootName(string tableName)
        {
            // The root itself may be a matching table reference and get replaced, so the returned
            // node is assigned back as Root before caches are reset.
            FormulaToken2 root = Parsed.Root;
            Parsed.Root = ResolveNameRef(tableName, root);
            ResetCaches();
        }

        /// <summary>
        /// Replaces leaf table references to tableName, matched with a case-sensitive Equals, with
        /// a plain range token. The workbook resolves the reference, and the new token keeps the
        /// original text span. Children are rewritten in place through recursion. The offsets from
        /// ResolveRange are discarded.
        /// </summary>
        public FormulaToken2 ResolveNameRef(string tableName, FormulaToken2 node)
        {
            if (node == null)
            {
                return null;
            }

            int rowOffset = 0;
            int columnOffset = 0;
            TableReferenceToken table = node as TableReferenceToken;
            if (node.Arguments.Count <= 0 && table != null && table.TableName.Equals(tableName))
            {
                CellReference resolved = _engine.Workbook3.ResolveRange(tableName, table.Area, table.ColumnStart, table.ColumnEnd, out rowOffset, out columnOffset);
                return new CellRangeToken(resolved, node.StartIndex, node.EndIndex);
            }

            for (int i = 0; i < node.Arguments.Count; i++)
            {
                // Each argument slot is overwritten with the recursive result, which is either the
                // same node or its replacement.
                node.Arguments[i] = ResolveNameRef(tableName, node.Arguments[i]);
            }

            return node;
        }

        public void InvalidateName(string tableName)
        {
            // Converts unresolved references to this table into error references, then resets
            // caches whether or not anything changed. The root node itself is never replaced, only
            // its descendants.
            ConvertRefError(Parsed.Root, tableName);
            ResetCaches();
        }

        private bool ConvertRefError(FormulaToken2 node, string tableName)
        {
            bool changed = false;
            for (int i = 0; i < node.Arguments.Count; i++)
            {
                FormulaToken2 item = node.Arguments[i];
                if (item == null)
                {
                    continue;
                }

                TableReferenceToken table = item as TableReferenceToken;
                if (table != null && table.TableName == tableName)
                {
                    int rowOffset;
                    int columnOffset;
                    CellReference resolved = _engine.Workbook3.ResolveRange(tableName, table.Area, table.ColumnStart, table.ColumnEnd, out rowOffset, out columnOffset);
                    // Conversion happens only when the resolved flags equal exactly Error and no
                    // sheet name comes back. In that case the token becomes a range token holding
                    // an error reference, with its text span kept.
                    if (resolved.Flags == ReferenceFlags.Error && resolved.SheetName == null)
                    {
                        CellReference errRef = default;
                        errRef.Flags = ReferenceFlags.Error;
                        node.Arguments[i] = new CellRangeToken(errRef, table.StartIndex, table.EndIndex);
                        changed = true;
                        continue;
                    }
                }

                // Table tokens that did not convert are still searched, as are all other tokens,
                // and a change found deeper is reported upward.
                if (ConvertRefError(item, tableName))
                {
                    changed = true;
                }
            }

            return changed;
        }

        public IList<ReferenceBinding> GetBindings(IntervalList ranges, IWorksheet3 sheet)
        {
            // Computed on the first call from that call's ranges and sheet. Later calls return the
            // cached list whatever arguments they pass, until ResetCaches clears it.
            if (_bindings == null)
            {
                _bindings = FormulaEngine.GetReferenceBindings(sheet, ranges, this);
            }

            return _bindings;
        }

        public IntervalList FindBinding(IntervalList ranges, IWorksheet3 sheet, IWorksheet3 target)
        {
            _bindings = GetBindings(ranges, sheet);
            foreach (ReferenceBinding item in _bindings)
            {
                // Sheets are matched by reference identity. The first binding for the target is
                // returned, or null when there is none.
                if (item.boundSheet == (object)target)
                {
                    return item.binding;
                }
            }

            return null;
        }

        public IList<CellRange4> GetPrimaryRanges(IWorksheet3 sheet = null, IWorksheet3 target = null)
        {
            var result = new List<CellRange4>();
            foreach (SheetRanges group in RangeGroups)
            {
                // With no target, every group is included. Otherwise a group is included when its
                // sheet is the target, and an unscoped group stands for the sheet argument.
                // Example: with sheet and target both S1, the empty-key group is included.
                if (target != null && (group.sheetScope ?? sheet) != (object)target)
                {
                    continue;
                }

                // Returns the whole-span ranges. GetSecondaryRanges returns the absolute ones, and
                // GetOffsetRanges the relative bounds.
                result.AddRange(group.anchorRanges);
            }

            return result;
        }

        public IList<RangeBounds2> GetOffsetRanges(IWorksheet3 sheet = null, IWorksheet3 target = null)
        {
            var result = new List<RangeBounds2>();
            foreach (SheetRanges group in RangeGroups)
            {
                if (target != null && (group.sheetScope ?? sheet) != (object)target)
                {
                    continue;
                }

                result.AddRange(group.rectRanges);
            }

            return result;
        }

        public IList<CellRange4> GetSecondaryRanges(IWorksheet3 sheet = null, IWorksheet3 target = null)
        {
            var result = new List<CellRange4>();
            foreach (SheetRanges group in RangeGroups)
            {
                if (target != null && (group.sheetScope ?? sheet) != (object)target)
                {
                    continue;
                }

                result.AddRange(group.spanRanges);
            }

            return result;
        }

        /// <summary>
        /// Rewrites single-cell references under the root for a sheet copy, then resets every
        /// cache, since the tree has changed.
        /// </summary>
        public void RemapRanges(Dictionary<string, List<CellRange4>> dic, int rowOffset, int colOffset, int totalRows, int totalCols)
        {
            RewriteFormulaForSheetCopy(dic, rowOffset, colOffset, totalRows, totalCols, Parsed.Root);
            ResetCaches();
        }

        /// <summary>
        /// dic maps an address in A1 form to the ranges it became in the copy. Only children are
        /// examined, so a root that is itself a range token is left as it is.
        /// </summary>
        private void RewriteFormulaForSheetCopy(Dictionary<string, List<CellRange4>> dic, int rowOffset, int colOffset, int totalRows, int totalCols, FormulaToken2 node)
        {
            if (node.Arguments.Count > 0)
            {
                // The children are snapshotted and Arguments is cleared, so the list can be
                // rebuilt in the same order while some children are replaced.
                var children = new List<FormulaToken2>(node.Arguments);
                node.Arguments.Clear();
                foreach (var item in children)
                {
                    if (item is CellRangeToken)
                    {
                        CellReference reference = ((CellRangeToken)item).Reference;
                        List<CellRange4> formulaCellRange = null;
                        // Only single-cell references are remapped. The lookup key is the address
                        // shifted by the offsets. For example, row 2 with rowOffset 10 gives row
                        // 12, written with the 1-based suffix 13. Anything that does not match is
                        // kept unchanged.
                        if (reference.RowCount != 1 || reference.ColumnCount != 1 || !dic.TryGetValue(GetA1(reference.Row + rowOffset, reference.Column + colOffset), out formulaCellRange))
                        {
                            node.Arguments.Add(item);
                            continue;
                        }

                        int count = formulaCellRange.Count;
                        if (count == 1)
                        {
                            CellReference rr = reference;
                            CellRange4 target = formulaCellRange[0];
                            // With one target, the reference moves to the target's position minus
                            // the totals. For example, target Row 30 with totalRows 20 gives Row
                            // 10, and ExpandTo sizes it. A target with more than one cell gets
                            // relative last-row and last-column flags.
                            rr.Row = target.Row - totalRows;
                            rr.Column = target.Column - totalCols;
                            rr.ExpandTo(target.RowCount, target.ColumnCount);
                            if (target.RowCount > 1 || target.ColumnCount > 1)
                            {
                                rr.Flags |= ReferenceFlags.LastRowIsRelative;
                                rr.Flags |= ReferenceFlags.LastColumnIsRelative;
                            }

                            node.Arguments.Add(new CellRangeToken(rr, item.StartIndex, item.EndIndex));
                            continue;
                        }

                        // With several targets, one range token is built per target, using the
                        // same shift and flag rule. These tokens carry no text span.
                        IList<FormulaToken2> formulaValues = new List<FormulaToken2>();
                        for (int i = 0; i < count; i++)
                        {
                            CellRange4 rangeRef = formulaCellRange[i];
                            CellReference rr = reference;
                            rr.Row = rangeRef.Row - totalRows;
                            rr.Column = rangeRef.Column - totalCols;
                            rr.ExpandTo(rangeRef.RowCount, rangeRef.ColumnCount);
                            if (rangeRef.RowCount > 1 || rangeRef.ColumnCount > 1)
                            {
                                rr.Flags |= ReferenceFlags.LastRowIsRelative;
                                rr.Flags |= ReferenceFlags.LastColumnIsRelative;
                            }

                            formulaValues.Add(new CellRangeToken(rr, 0, 0));
                        }

                        FunctionToken function = node as FunctionToken;
                        if (function != null)
                        {
                            string nameStr = function.FunctionName;
                            // Inside a listed aggregate function such as sum, each range becomes
                            // its own argument, so SUM(x) becomes SUM(r1, r2, r3).
                            if (!string.IsNullOrEmpty(nameStr) && aggregateFunctionNames.Contains(nameStr.ToLower()))
                            {
                                foreach (var item2 in formulaValues)
                                {
                                    node.Arguments.Add(item2);
                                }

                                continue;
                            }
                        }

                        // Otherwise the ranges are chained into left-nested Union operator tokens,
                        // ((r1 union r2) union r3), and wrapped in a parenthesis token that
                        // replaces the original single argument.
                        FormulaToken2 part1 = formulaValues[0];
                        for (int i = 1; i < formulaValues.Count; i++)
                        {
                            part1 = new FunctionToken(BinaryOperatorKind.Union, 0)
                                    {
                                        Arguments =
                                        {
                                            part1,
                                            formulaValues[i]
                                        }
                                    };
                        }

                        ParenthesisToken newTokenPart = new ParenthesisToken(0, 0);
                        newTokenPart.Arguments.Add(part1);
                        node.Arguments.Add(newTokenPart);
                        continue;
                    }

                    // Children that are not range tokens are rewritten recursively and then put
                    // back in their original place.
                    RewriteFormulaForSheetCopy(dic, rowOffset, colOffset, totalRows, totalCols, item);
                    node.Arguments.Add(item);
                }
            }
        }

        private static string GetA1(int row, int column)
        {
            // Row is zero-based, so the number written is row + 1. The column part comes from
            // CellAddressing.
            return CellAddressing.ToColumnName(column) + (row + 1).ToString();
        }

        public FormulaBody CloneForWorkbook(IWorksheet3 source, IWorksheet3 target)
        {
            // Starts from a shallow copy. The formatting cache, tree and evaluator are then cloned
            // separately, and the copy's engine becomes the target workbook's engine.
            FormulaBody copy = (FormulaBody)MemberwiseClone();
            copy._engine = (FormulaEngine)target.Workbook.CalcEngine;
            if (_fragments != null)
            {
                copy._fragments = _fragments.Clone();
            }

            if (_parser != null)
            {
                copy._parser = _parser.Clone();
            }

            if (_evaluator != null)
            {
                copy._evaluator = _evaluator.Clone();
            }

            // The copy's range groups and extra references are cleared so they are rebuilt against
            // the target.
            copy.ClearGroups();
            if (_bindings != null)
            {
                copy._bindings = new List<ReferenceBinding>();
                foreach (ReferenceBinding item in _bindings)
                {
                    // Each cached binding is retargeted through CloneFor, which maps the source
                    // sheet to the target.
                    copy._bindings.Add(item.CloneFor(source, target));
                }
            }

            if (source != target)
            {
                // Copies to a different sheet rename source-sheet references in the copy. Any
                // resulting change makes the copy reset its caches.
                copy.ReplaceSheetName(source.Name, target.Name);
            }

            return copy;
        }

        ITableSpec ITableSpec.CopyFor(IWorksheet3 source, IWorksheet3 target)
        {
            return CloneForWorkbook(source, target);
        }

        public bool HasNamedRef(string tableName)
        {
            // Case-sensitive Equals. Table tokens with a null name are skipped.
            foreach (TableReferenceToken item in Parsed.GetNodes<TableReferenceToken>())
            {
                if (item.TableName != null && item.TableName.Equals(tableName))
                {
                    return true;
                }
            }

            return false;
        }

        public void RemapIndices(Dictionary<int, int> indexes)
        {
            // The tree remaps its numeric ids through RemapIds, and caches are reset only when it
            // reports a change.
            if (Parsed.RemapIds(indexes))
            {
                ResetCaches();
            }
        }
    }

    /// <summary>
    /// References one formula makes to a single sheet, split into the three kinds sorted by
    /// BuildRangeGroups. A null sheetScope means no sheet was named, and callers treat such a group
    /// as the sheet they pass in.
    /// </summary>
    internal class SheetRanges
    {
        public object sheetScope;

        public List<CellRange4> anchorRanges = new List<CellRange4>();

        public List<CellRange4> spanRanges = new List<CellRange4>();

        public List<RangeBounds2> rectRanges = new List<RangeBounds2>();

        public SheetRanges CloneFor(IWorksheet3 source, IWorksheet3 target)
        {
            // New lists are made, so adding to or removing from the copy's lists leaves the
            // original's lists unchanged.
            var copy = new SheetRanges();
            copy.anchorRanges = new List<CellRange4>();
            copy.anchorRanges.AddRange(anchorRanges);
            copy.spanRanges = new List<CellRange4>();
            copy.spanRanges.AddRange(spanRanges);
            copy.rectRanges = new List<RangeBounds2>();
            copy.rectRanges.AddRange(rectRanges);
            // A scope equal to source becomes target. Another sheet is kept only when source and
            // target share a workbook. Otherwise the copy is left unscoped.
            if (sheetScope == (object)source)
            {
                copy.sheetScope = target;
            }
            else if ((object)source.Workbook == (object)target.Workbook)
            {
                copy.sheetScope = sheetScope;
            }

            return copy;
        }
    }

    /// <summary>
    /// A sheet paired with the interval list bound to it. FindBinding selects bindings by comparing
    /// the sheet by reference.
    /// </summary>
    internal class ReferenceBinding
    {
        public object boundSheet;

        public IntervalList binding;

        public ReferenceBinding CloneFor(IWorksheet3 source, IWorksheet3 target)
        {
            var copy = new ReferenceBinding();
            // The interval list is cloned. The sheet is retargeted using the same rule as
            // SheetRanges.CloneFor.
            copy.binding = binding.Clone();
            if (boundSheet == (object)source)
            {
                copy.boundSheet = target;
            }
            else if ((object)source.Workbook == (object)target.Workbook)
            {
                copy.boundSheet = boundSheet;
            }

            return copy;
        }
    }
}
