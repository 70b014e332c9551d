/*
 * Keeps a workbook's defined names and handles lookup, creation, deletion, copying, load-time
 * parsing and reference adjustment for them. Workbook-scoped names live in a case-insensitive
 * dictionary under their name. Worksheet-scoped names go into their sheet's own dictionary and
 * also into the workbook dictionary under a global key, and built-in names get a second
 * "_xlnm."-prefixed key. Stored expressions are interned in the workbook set's calculation engine
 * with a reference count, so a replacement is interned and counted before the old one is released.
 * Creation and deletion notify conditional formats, data validations and the calc engine.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    partial class Names
    {
        /// <summary>
        /// The owner; cast to Workbook for most work, and treated as an ExternalWorkbook in
        /// IsDefinedNameExisted when it is not a Workbook.
        /// </summary>
        internal WorkbookBase _workbook;
        /// <summary>
        /// Case-insensitive; holds workbook-scoped names, sheet-scoped names under their global
        /// key, and "_xlnm." aliases of built-in names, so its Count can exceed the number of
        /// distinct names.
        /// </summary>
        internal Dictionary<string, DefinedName> _definedNameDict;
        /// <summary>
        /// Set by AddDefinedName and recomputed from the dictionary count after each Delete.
        /// </summary>
        internal bool _containsDefinedName;
        internal uint _bindingFormulaIndex;

        internal const int MAX_SHEET_NAME_LENGTH = 31;
        /// <summary>
        /// Passed as filterScope to GetNamesInternal to list workbook-scoped names plus those
        /// scoped to one given worksheet.
        /// </summary>
        internal const FilterScopes WORKBOOK_WORKSHEET_SCOPE = (FilterScopes)(-1);

        private static char[] _invalidSheetChar;
        private static char _invalidSheetStartChar;
        /// <summary>
        /// Sheet names may not contain any of these characters, nor begin or end with an
        /// apostrophe.
        /// </summary>
        static Names()
        {
            _invalidSheetStartChar = '\'';
            _invalidSheetChar = new char[] { '?', ':', '/', '\\', '*', '[', ']' };
        }

        internal virtual bool ContainsDefinedNames()
        {
            return _containsDefinedName;
        }

        internal virtual bool ContainsExternalVariables()
        {
            return _hasExternalVariable;
        }

        internal Names(WorkbookBase workbook)
        {
            _workbook = workbook;
            _definedNameDict = CreateDefinedNameDictionary();
        }

        /// <summary>
        /// Valid when non-empty, free of the invalid characters, and not starting or ending with an
        /// apostrophe; the 31-character limit applies only while the WorksheetName compatibility
        /// flag is set. E.g. "Q1 Data" passes, "'Q1" and "a/b" fail, and a 40-character name fails
        /// only under that flag.
        /// </summary>
        internal bool IsValidSheetName(string sheetName)
        {
            int len = sheetName != null ? sheetName.Length : 0;
            if (len > 0 && (len <= MAX_SHEET_NAME_LENGTH || (WorkbookSet.Compatibility & Compatibility.WorksheetName) == 0))
            {
                if (sheetName.IndexOfAny(_invalidSheetChar) < 0 && sheetName[0] != _invalidSheetStartChar && sheetName[len - 1] != _invalidSheetStartChar)
                {
                    return true;
                }
            }

            return false;
        }

        private protected virtual DefinedName CreateDefinedName()
        {
            return new DefinedName();
        }

        /// <summary>
        /// Copies definedName into workbook2, scoped to worksheet2, or to the workbook when
        /// workookScope is true, and returns the copy. Across workbook sets the expression is
        /// deep-cloned onto workbook2's formula engine. Within one set it is retargeted when the
        /// workbooks differ, to an external-workbook reference if targetExternalAddress is set, and
        /// interned. In every same-set case it gains a reference for the new name to own.
        /// </summary>
        internal static DefinedName DuplicateName(DefinedName definedName, Worksheet worksheet1, WorksheetBase worksheet2, Workbook workbook2, bool workookScope,
            bool targetExternalAddress = false, GrapeCity.CalcEngine.IReferenceSource[] sourceWorksheets = null, GrapeCity.CalcEngine.IReferenceSource[] copiedWorksheets = null)
        {
            // The source workbook comes from the owning sheet when the name is sheet-scoped.
            var workbook1 = definedName._worksheet != null ? definedName._worksheet._workbook : definedName._workbook;

            var expr = definedName._expression;
            if (expr != null)
            {
                if (workbook1._workbookSet != workbook2._workbookSet)
                {
                    expr = expr.CloneDeeply(workbook2._formulaEngine);
                }
                else
                {
                    if (workbook1 != workbook2)
                    {
                        if (targetExternalAddress)
                        {
                            expr = CalculationEngine.RetargetReferenceSource(expr, worksheet1._workbook, workbook2.GetExternalWorkbook(worksheet1._workbook));
                        }
                        else
                        {
                            expr = CalculationEngine.RetargetReferenceSource(expr, worksheet1, worksheet2, workbook2.FormulaEngine, true, sourceWorksheets, copiedWorksheets);
                        }
                        // Interned once retargeted, so the reference added below belongs to the
                        // interned expression.
                        expr = workbook2._workbookSet._calcEngine.Intern(expr);
                    }
                    expr.IncreaseRefCount();
                }
            }

            var d = new DefinedName()
            {
                Name = definedName.Name,
                _expression = expr,
                _comment = definedName._comment,
                _flags = definedName._flags,
            };
            workbook2._names.AddDefinedName(workookScope ? null : worksheet2, d);
            return d;
        }

        /// <summary>
        /// Gives worksheet2 a copy of each of worksheet1's sheet-scoped names it lacks, then
        /// retargets every name on worksheet2 from worksheet1 to worksheet2.
        /// </summary>
        internal void CopyDefinedNames(Worksheet worksheet1, Worksheet worksheet2, Worksheet[] sourceWorksheets, Worksheet[] copiedWorksheets)
        {
            var engine = _workbook._formulaEngine;
            var dict1 = worksheet1._definedNameDict;
            var dict2 = worksheet2._definedNameDict;
            if (dict2 == null)
            {
                dict2 = worksheet2._definedNameDict = CreateDefinedNameDictionary();
            }

            // Names already on worksheet2, compared case-insensitively, are kept and not
            // overwritten.
            foreach (var d in dict1.Values)
            {
                if (!dict2.ContainsKey(d.Name))
                {
                    DuplicateName(d, worksheet1, worksheet2, worksheet2._workbook, false);
                }
            }

            foreach (var d in dict2.Values)
            {
                var expr = d._expression;
                var expr2 = CalculationEngine.RetargetReferenceSource(d._expression, worksheet1, worksheet2, engine, true, sourceWorksheets, copiedWorksheets);
                // Only a changed expression is swapped: the new one is interned and referenced
                // before the old one is released.
                if (expr != expr2)
                {
                    var calcEngine = _workbook._workbookSet._calcEngine;
                    expr2 = calcEngine.Intern(expr2);
                    expr2.IncreaseRefCount();
                    calcEngine.Remove(expr);
                    d._expression = expr2;
                }
            }
        }

        #region Names Implementation
        /// <summary>
        /// Returns null when worksheet belongs to another workbook, when the name is invalid, or
        /// when CreateInternal fails on a duplicate, a table clash or a parse error. On success
        /// dependents are notified with notifyUI set.
        /// </summary>
        public IName Add(string name, string refersTo, string comment = null, int contextRow = 0, int contextColumn = 0, IWorksheet worksheet = null,
            bool? isA1StyleNotation = null)
        {
            var thisWorkbook = _workbook as Workbook;
            if (worksheet == null || worksheet.Workbook == thisWorkbook)
            {
                if (GrapeCity.CalcEngine.FormulaEngine.IsValidDefinedName(name, (Worksheet)worksheet, _workbook._formulaEngine._isA1Reference))
                {
                    DefinedName dName = CreateInternal(name, refersTo, isA1StyleNotation, comment, contextRow, contextColumn, (Worksheet)worksheet);
                    if (dName != null)
                    {
                        // The preparation path of CreateInternal returns a name never attached to
                        // a workbook; e.g. Add("X", null) takes it, and Add returns null.
                        if (dName._workbook == null)
                        {
                            return null;
                        }

                        OnDefinedNameCreated(dName, true);
                    }

                    return dName;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates and registers a name with an already-built expression. An exact built-in name,
        /// or a "_xlnm."-prefixed one whose remainder is built-in, is stored without the prefix and
        /// flagged BuiltIn. E.g. "_xlnm.Print_Area" becomes "Print_Area" when that name is in
        /// BuiltInNames, while an unlisted "_xlnm.Foo" keeps its full name.
        /// </summary>
        internal DefinedName CreateInternal(string name, GrapeCity.CalcEngine.Expression refersToExpr, string comment, WorksheetBase worksheet, Worksheet activeSheet)
        {
            var dName = CreateDefinedName();

            #region built-in names
            if (DefinedName.BuiltInNames.Contains(name))
            {
                dName._flags = DefinedName.DefinedNameFlags.BuiltIn;
            }
            else if (name.StartsWith("_xlnm.", StringComparison.OrdinalIgnoreCase))
            {
                var name2 = name.Substring(6);
                if (DefinedName.BuiltInNames.Contains(name2))
                {
                    name = name2;
                    dName._flags = DefinedName.DefinedNameFlags.BuiltIn;
                }
            }
            #endregion

            dName.Name = name;
            dName._comment = comment;
            dName.SetRecentParsedExpression(refersToExpr, _workbook, worksheet, activeSheet);
            AddDefinedName(worksheet, dName);
            return dName;
        }

        /// <summary>
        /// Parses refersTo and registers the name; returns null if the name already exists in that
        /// scope, matches a table, or fails to parse.
        /// </summary>
        internal DefinedName CreateInternal(string name, string refersTo, bool? isA1StyleNotation, string comment, int contextRow, int contextColumn, Worksheet worksheet)
        {
            #region for name preparation purposes
            // With neither formula nor sheet, only a detached DefinedName is built; on this path
            // "_xlnm." is stripped whether or not the remainder is built-in.
            if (refersTo == null && worksheet == null)
            {
                var dn =new DefinedName();
                if (name.StartsWith("_xlnm.", StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Substring(6);
                    dn._flags |= DefinedName.DefinedNameFlags.BuiltIn;
                }
                else if (DefinedName.BuiltInNames.Contains(name))
                {
                    dn._flags |= DefinedName.DefinedNameFlags.BuiltIn;
                }
                dn.Name = name;
                return dn;
            }
            #endregion


            var workbook = (Workbook)_workbook;
            if (GetInternal(name, worksheet) != null)
            {
                return null;
            }
            if (workbook.GetTable(name) != null)
            {
                return null;
            }

            // A lone "=" is left as is; only a longer formula loses its leading "=".
            if (refersTo.Length > 1 && refersTo[0] == '=')
            {
                refersTo = refersTo.Substring(1);
            }

            Worksheet contextSheet = workbook.ActiveSheet ?? workbook._worksheets[0];
            // A negative contextRow takes the active cell's row, and also its column if
            // contextColumn is negative too. A negative contextColumn alone takes both from the
            // active cell, replacing contextRow. E.g. (-1, 4) uses (activeRow, 4) and (3, -1) uses
            // (activeRow, activeColumn).
            if (contextRow < 0)
            {
                contextSheet._view.GetActiveCell(out contextRow, out var column);
                if (contextColumn < 0)
                {
                    contextColumn = column;
                }
            }
            else if (contextColumn < 0)
            {
                contextSheet._view.GetActiveCell(out contextRow, out contextColumn);
            }

            var engine = workbook._formulaEngine;
            // Without an explicit style, the engine's own A1/R1C1 setting applies.
            if (isA1StyleNotation != null) engine.EnterContext(contextSheet, contextRow, contextColumn, isA1StyleNotation.Value);
            else engine.EnterContext(contextSheet, contextRow, contextColumn);
            engine.StartProcessingDefinedName(null);
            // The name is registered with no expression and marked Parsing before the formula is
            // parsed; the parsed expression is attached afterwards.
            var definedName = CreateInternal(name, null, comment, worksheet, null);
            definedName._flags |= DefinedName.DefinedNameFlags.Parsing;
            if (engine.Parse(refersTo, out var refersToExpr))
            {
                // Masking with int.MaxValue clears the top bit of the flags; the success and
                // failure paths both do this before leaving.
                definedName._flags &= (DefinedName.DefinedNameFlags)int.MaxValue;
                engine.StopProcessingDefinedName();
                engine.ExitContext();

                definedName.SetRecentParsedExpression(refersToExpr, workbook, worksheet, contextSheet);
                return definedName;
            }

            definedName._flags &= (DefinedName.DefinedNameFlags)int.MaxValue;
            // A failed parse removes the provisional name without notifying the UI or dependents.
            Delete(definedName, false, false);
            engine.StopProcessingDefinedName();
            engine.ExitContext();
            return null;
        }

        internal void SetRefersTo(DefinedName definedName, GrapeCity.CalcEngine.Expression expr)
        {
            _workbook._workbookSet._calcEngine.ModifyDefinedNameExpression(definedName, expr);
        }

        public IName Get(string name, IWorksheet worksheet = null)
        {
            return GetInternal(name, (WorksheetBase)worksheet);
        }

        /// <summary>
        /// With no sheet, looks in the workbook dictionary and then among external variables; with
        /// a sheet, only that sheet's dictionary is consulted, with no workbook fallback.
        /// </summary>
        internal DefinedName GetInternal(string name, WorksheetBase worksheet)
        {
            DefinedName dName;
            if (worksheet == null)
            {
                if (_definedNameDict.TryGetValue(name, out dName))
                {
                    return dName;
                }
                else if (_externalVariables is { } exVars)
                {
                    if (exVars.TryGetValue(name, out var exVar))
                    {
                        return exVar;
                    }
                   
                }
            }
            else if (worksheet._definedNameDict != null && worksheet._definedNameDict.TryGetValue(name, out dName))
            {
                return dName;
            }

            return null;
        }

        public IName[] GetNames(FilterScopes filterScope = FilterScopes.All, FilterOptions filterOption = FilterOptions.All, Worksheet worksheet = null, bool includeHidden = false)
        {
            var dNames = GetNamesInternal(filterScope, filterOption, worksheet, includeHidden);
            return dNames;
        }

        /// <summary>
        /// Returns names sorted by the export comparer, or a shared empty array when nothing is
        /// stored. The workbook dictionary is searched unless a worksheet is given with a scope
        /// other than WORKBOOK_WORKSHEET_SCOPE, in which case only that sheet's dictionary is
        /// searched.
        /// </summary>
        internal DefinedName[] GetNamesInternal(FilterScopes filterScope = FilterScopes.All, FilterOptions filterOption = FilterOptions.All, Worksheet worksheet = null, bool includeHidden = false)
        {
            var definedNameDict = worksheet == null || filterScope == WORKBOOK_WORKSHEET_SCOPE ? _definedNameDict : worksheet._definedNameDict;
            int length;
            if (definedNameDict == null || (length = definedNameDict.Count) == 0)
            {
                return GrapeCity.CalcEngine.EmptyArray<DefinedName>.Instance;
            }

            var definedNames = new GrapeCity.CalcEngine.DynamicArray<DefinedName>(length);

            #region build collection
            foreach (var pairs in definedNameDict)
            {
                var definedName = pairs.Value;
                if (!includeHidden && ((definedName._flags & DefinedName.DefinedNameFlags.Hidden) != 0))
                {
                    continue;
                }

                // Skips the "_xlnm." alias entry so a built-in name is listed once, under its
                // plain key.
                if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0 && pairs.Key.StartsWith("_xlnm."))
                { continue; }

                switch (filterScope)
                {
                    case FilterScopes.Worksheet:
                        if (pairs.Value._worksheet == null)
                        { continue; }
                        break;
                    case FilterScopes.Workbook:
                        if (pairs.Value._worksheet != null)
                        { continue; }
                        break;
                    // Keeps workbook-scoped names and those scoped to the given worksheet.
                    case WORKBOOK_WORKSHEET_SCOPE:
                        if (pairs.Value._worksheet != null)
                        {
                            if ((object)pairs.Value._worksheet != (object)worksheet)
                            { continue; }
                        }
                        break;
                }
                switch (filterOption)
                {
                    case FilterOptions.WithErrors:
                        if (!definedName.ContainsErrors())
                        { continue; }
                        break;
                    case FilterOptions.WithoutErrors:
                        if (definedName.ContainsErrors())
                        {
                            continue;
                        }
                        break;
                }
                definedNames.Add(definedName);
            }

            definedNames.Sort(new GrapeCity.Spreadsheet.IO.OpenXml.Writers.WorkbookWriter.DefinedNameExportComparer());
            return definedNames.ToArray(); 
            #endregion
        }


        /// <summary>
        /// length reports how many entries are valid. With xlmnOnly the returned array is the
        /// builder's inner buffer, which may be longer than length. The values include the "_xlnm."
        /// alias keys, so a built-in name added through AddDefinedName appears once per key.
        /// </summary>
        internal DefinedName[] GetDefinedNames(bool xlmnOnly, out int length)
        {
            var definedNames = _definedNameDict.Values;
            if (xlmnOnly)
            {
                var count = 0;
                var _definedNames = new GrapeCity.CalcEngine.DynamicArray<DefinedName>(14);
                foreach (var value in definedNames)
                {
                    if ((value._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
                    {
                        _definedNames.Add(value);
                        count++;
                    }
                }
                length = count;
                return _definedNames._innerArray;
            }

            var array = new DefinedName[length = definedNames.Count];
            definedNames.CopyTo(array, 0);
            return array;
        }

        #endregion

        #region internal implementation
        /// <summary>
        /// Case-insensitive, so "Rate" and "RATE" are the same key.
        /// </summary>
        internal static Dictionary<string, DefinedName> CreateDefinedNameDictionary()
        {
            return new Dictionary<string, DefinedName>(16, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Creates the sheet's dictionary on first use through the ref parameter; Add throws if the
        /// name or its "_xlnm." alias is already present.
        /// </summary>
        private void AddDefinedName(ref Dictionary<string, DefinedName> definedNameDict, DefinedName definedName)
        {
            if (definedNameDict == null)
            {
                definedNameDict = CreateDefinedNameDictionary();
            }
            var name = definedName.Name;
            definedNameDict.Add(name, definedName);
            if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
            {
                definedNameDict.Add("_xlnm." + name, definedName);
            }
        }

        /// <summary>
        /// Attaches the name to this workbook and stores it. A sheet-scoped name goes into its
        /// sheet's dictionary and, unless the key is taken, into the workbook dictionary under its
        /// global key. A workbook-scoped name is added only if the name is free; otherwise the
        /// existing entry stays.
        /// </summary>
        internal void AddDefinedName(WorksheetBase worksheet, DefinedName definedName)
        {
            definedName._workbook = _workbook;
            if (worksheet != null)
            {
                definedName._worksheet = worksheet;
                AddDefinedName(ref worksheet._definedNameDict, definedName);
                var name = definedName.GetGlobalKey();
                if (!_definedNameDict.ContainsKey(name))
                {
                    _definedNameDict.Add(name, definedName);
                    if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
                    {
                        _definedNameDict.Add("_xlnm." + name, definedName);
                    }
                }
            }
            else
            {
                var name = definedName.Name;
                if (!_definedNameDict.ContainsKey(name))
                {
                    _definedNameDict.Add(name, definedName);
                    if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
                    {
                        _definedNameDict.Add("_xlnm." + name, definedName);
                    }
                }
            }
            _containsDefinedName = true;
        }

        /// <summary>
        /// Unregisters the name from every dictionary holding it, detaches it from the workbook and
        /// releases its expression. With notifyDependency, conditional formats and data validations
        /// on worksheet-type sheets, then the calc engine, are told which name went away. When the
        /// key is not found, only the flags change.
        /// </summary>
        internal void Delete(DefinedName definedName, bool notifyUI = false, bool notifyDependency = true)
        {
            // Marked visited and changed before the lookup, so an adjust pass treats it as already
            // handled and adjusted.
            definedName._visited = true;
            definedName._changedWhenAdjusting = true;
            if (definedName._worksheet != null)
            {
                var name = definedName.GetGlobalKey();
                if (_definedNameDict.Remove(name))
                {
                    var key = definedName.Name;
                    definedName._worksheet._definedNameDict.Remove(key);
                    #region built-in name
                    if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
                    {
                        _definedNameDict.Remove("_xlnm." + name);
                        definedName._worksheet._definedNameDict.Remove("_xlnm." + key);
                    }
                    #endregion

                    var workbook = (Workbook)definedName._workbook;
                    definedName._workbook = null;
                    if (definedName._expression != null)
                    {
                        workbook._workbookSet._calcEngine.Remove(definedName._expression);
                        definedName._expression = null;
                    }
                    definedName._changedWhenAdjusting = true;
                    // Looked up after removal: a workbook-level name with the same plain name, if
                    // any, is passed to dependents as the replacement for the sheet-scoped one.
                    _definedNameDict.TryGetValue(key, out var replacedDefinedName);

                    if (notifyDependency)
                    {
                        var worksheets = workbook._worksheets;
                        for (int i = 0, count = worksheets.Count; i < count; i++)
                        {
                            var worksheet = worksheets[i];
                            if (worksheet.Type == _WorksheetType.Worksheet)
                            {
                                if (worksheet._formatConditions != null)
                                {
                                    worksheet._formatConditions.OnDefinedNameRemoved(workbook, definedName, replacedDefinedName);
                                }

                                if (worksheet._dataValidations != null)
                                {
                                    worksheet._dataValidations.OnDefinedNameRemoved(workbook, definedName, replacedDefinedName);
                                }
                            }
                        }

                        _workbook._workbookSet._calcEngine.OnDefinedNameRemoved(workbook, definedName, replacedDefinedName, notifyUI);
                    }
                    // The sheet link is cleared only after the notifications above have run.
                    definedName._worksheet = null;
                }
            }
            else
            {
                var name = definedName.Name;
                if (_definedNameDict.Remove(name))
                {
                    #region built-in name
                    if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
                    {
                        _definedNameDict.Remove("_xlnm." + name);
                    }
                    #endregion

                    var workbook = (Workbook)definedName._workbook;
                    definedName._workbook = null;
                    if (definedName._expression != null)
                    {
                        workbook._workbookSet._calcEngine.Remove(definedName._expression);
                        definedName._expression = null;
                    }
                    definedName._changedWhenAdjusting = true;

                    if (notifyDependency)
                    {
                        var worksheets = workbook._worksheets;
                        for (int i = 0, count = worksheets.Count; i < count; i++)
                        {
                            var worksheet = worksheets[i];
                            if (worksheet.Type == _WorksheetType.Worksheet)
                            {
                                if (worksheet._formatConditions != null)
                                {
                                    worksheet._formatConditions.OnDefinedNameRemoved(workbook, definedName, null);
                                }

                                if (worksheet._dataValidations != null)
                                {
                                    worksheet._dataValidations.OnDefinedNameRemoved(workbook, definedName, null);
                                }
                            }
                        }
                        _workbook._workbookSet._calcEngine.OnDefinedNameRemoved(workbook, definedName, null, notifyUI);
                    }
                }
            }
            _containsDefinedName = _definedNameDict.Count != 0;
        }

        /// <summary>
        /// Tells conditional formats and data validations on sheets whose Type is 0, then the calc
        /// engine, that a name now exists. With a UI manager attached, pending data changes are
        /// flushed before the UI-less change signal.
        /// </summary>
        internal void OnDefinedNameCreated(DefinedName createdDefinedName, bool notifyUI = false)
        {
            var workbook = (Workbook)_workbook;
            var set = workbook._workbookSet;
            var worksheets = workbook._worksheets;
            for (int i = 0, count = worksheets.Count; i < count; i++)
            {
                var worksheet = worksheets[i];
                if (worksheet.Type == 0)
                {
                    if (worksheet._formatConditions != null)
                    {
                        worksheet._formatConditions.OnDefinedNameCreated(createdDefinedName);
                    }

                    if (worksheet._dataValidations != null)
                    {
                        worksheet._dataValidations.OnDefinedNameCreated(createdDefinedName);
                    }
                }
            }

            set._calcEngine.OnDefinedNameCreated(createdDefinedName, notifyUI);

            if (set._isUIManagerAttached)
            {
                var uiManager = set._uiManager;
                if (uiManager.RemainedDataChangedCount != 0)
                {
                    uiManager.DataChangedInternal(null, -1, -1);
                }

                uiManager.OnUIlessChanged();
            }
        }

        /// <summary>
        /// Resolution order is the sheet's own names, then the workbook dictionary, then external
        /// variables; the first match wins, so a sheet-scoped name hides a workbook name with the
        /// same key.
        /// </summary>
        internal virtual bool TryGetDefinedName(WorksheetBase worksheet, string name, out DefinedName definedName)
        {
            if (worksheet != null && worksheet._definedNameDict != null &&
                worksheet._definedNameDict.TryGetValue(name, out definedName))
            {
                return true;
            }
          
            if (_definedNameDict.TryGetValue(name, out definedName))
            {
                return true;
            }

            if (_externalVariables is { } externalVariables && externalVariables.TryGetValue(name,out var exVar))
            {
                definedName = exVar;
                return true;
            }
            return false;
        }

        internal bool ContainsExternalVariable(string name)
        {
            return _externalVariables != null && _externalVariables.ContainsKey(name);
        }

        /// <summary>
        /// True if the name is a workbook dictionary key or appears in any sheet's dictionary; for
        /// an external workbook only the first _externalSheetCount sheets are checked.
        /// </summary>
        internal bool IsDefinedNameExisted(string name)
        {
            if (_definedNameDict.ContainsKey(name))
            {
                return true;
            }

            if (_workbook is Workbook workbook)
            {
                var worksheets = workbook._worksheets;
                foreach (var worksheet in worksheets)
                {
                    if (worksheet._definedNameDict != null && worksheet._definedNameDict.ContainsKey(name))
                    {
                        return true;
                    }
                }
            }
            else
            {
                var workbook2 = (ExternalWorkbook)_workbook;
                var sheets = workbook2._externalWorksheets;
                for (int i = 0, count = workbook2._externalSheetCount; i < count; i++)
                {
                    var worksheet = sheets[i];
                    if (worksheet._definedNameDict != null && worksheet._definedNameDict.ContainsKey(name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Turns names loaded with a pending marker (_dnExpression) into interned expressions, all
        /// under one engine context at cell (0,0) of the workbook. In BIFF12 mode the expression is
        /// already in place and is only interned; otherwise the _refersTo text is parsed.
        /// </summary>
        internal void ParseDefinedNames(bool isBiff12, bool keepEmptyExpression, bool keepUnparsableFormulas = false)
        {
            var workbook = _workbook;
            var engine = workbook._formulaEngine;
            if (_definedNameDict.Count != 0)
            {
                engine.EnterContext(workbook as GrapeCity.CalcEngine.IReferenceSource, 0, 0);
                engine.StartProcessingDefinedName(null);

                foreach (var definedName in _definedNameDict.Values)
                {
                    if (definedName._dnExpression != null)
                    {
                        GrapeCity.CalcEngine.Expression expr;
                        if (isBiff12)
                        {
                            expr = definedName._expression;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(definedName._refersTo))
                            {
                                // An empty formula becomes a general formula error unless
                                // keepEmptyExpression is set, in which case the expression is left
                                // unchanged.
                                if (!keepEmptyExpression)
                                {
                                    definedName._expression = GrapeCity.CalcEngine.ErrorExpression.Get(GrapeCity.CalcEngine.CalcError.GeneralFormulaError);
                                }
                                expr = null;
                            }
                            else
                            {
                                var refersTo = definedName._refersTo;
                                if (refersTo[0] == '=')
                                {
                                    refersTo = refersTo.Substring(1);
                                }

                                // On failure with keepUnparsableFormulas, the jump skips clearing
                                // _refersTo, so the raw text is kept and no expression is stored;
                                // otherwise the name gets a general formula error.
                                if (!engine.Parse(refersTo, out expr))
                                {
                                    if (keepUnparsableFormulas)
                                    {
                                        expr = null;
                                        goto NEXT;
                                    }

                                    definedName._expression = GrapeCity.CalcEngine.ErrorExpression.Get(GrapeCity.CalcEngine.CalcError.GeneralFormulaError);
                                }
                            }
                            // Cleared both after a successful parse and after an error expression
                            // was substituted.
                            definedName._refersTo = null;
                        }
                    NEXT:
                        if (expr != null)
                        {
                            // An expression that refers to its own name is refreshed against a
                            // fresh DefinedName carrying only that name, instead of the name
                            // object itself.
                            if ((expr._exprFlags & GrapeCity.CalcEngine.ExpressionFlags.DefinedName) != 0
                                    && expr.ContainsDefinedName(definedName, true))
                            {
                                var dummyDefinedName = new DefinedName();
                                dummyDefinedName.Name = definedName.Name;
                                var dummy = false;

                                expr = expr.RefreshDefinedName(dummyDefinedName, definedName._worksheet, engine, true, ref dummy, false);
                            }

                            expr = _workbook._workbookSet._calcEngine.Intern(expr);
                            expr.IncreaseRefCount();
                            definedName._expression = expr;
                        }
                        // Clearing the marker means a later call skips this name.
                        definedName._dnExpression = null;
                    }
                }

                // Runs over all names after the first pass has given each its expression; a name
                // whose bubble flags change gets a newly interned expression, and the old one is
                // released.
                foreach (var definedName in _definedNameDict.Values)
                {
                    var expr = definedName._expression;
                    if (expr != null && (expr._exprFlags & GrapeCity.CalcEngine.ExpressionFlags.DefinedName) != 0)
                    {
                        var expr2 = expr.UpdateBubbleFlags(_workbook._formulaEngine);
                        if (expr != expr2)
                        {
                            expr2 = _workbook._workbookSet._calcEngine.Intern(expr2);
                            expr2.IncreaseRefCount();
                            _workbook._workbookSet._calcEngine.Remove(expr);
                            definedName._expression = expr2;
                        }
                    }
                }
                engine.StopProcessingDefinedName();

                engine.ExitContext();
            }
        }

        /// <summary>
        /// Clears the changed marks that StartAdjustNames reads, on defined names and external
        /// variables alike.
        /// </summary>
        internal virtual void FinishAdjustNames()
        {
            if (_definedNameDict.Count != 0)
            {
                foreach (var item in _definedNameDict.Values)
                {
                    item._changedWhenAdjusting = false;
                }
            }

            if (_externalVariables is { } externalVariables && externalVariables.Count != 0)
            {
                foreach (var item in externalVariables.Values)
                {
                    item._changedWhenAdjusting = false;
                }
            }
        }

        /// <summary>
        /// Adjusts every defined name and external variable for a change in one engine context,
        /// with relative row and column parts ignored and IsInDefinedName set. The adjustData
        /// fields changed here are restored at the end, and _definedNameAdjusted reports whether
        /// anything changed.
        /// </summary>
        internal virtual void StartAdjustNames(ref GrapeCity.CalcEngine.AdjustExpressionData adjustData)
        {
            var externalVariables = _externalVariables;
            int exVarCount = externalVariables == null ? 0 : externalVariables.Count;
            int dnCount = _definedNameDict.Count;
            if (dnCount != 0 || exVarCount != 0)
            {
                var engine = _workbook._formulaEngine;
                // The context is the changing source at (0,0), in A1 style.
                engine.EnterContext(adjustData.ChangingSource, 0, 0, true);
                bool preIgnoreRow = adjustData.IgnoreRowRelative, preIgnoreColumn = adjustData.IgnoreColumnRelative;
                adjustData.IgnoreColumnRelative = adjustData.IgnoreRowRelative = true;
                adjustData.IsInDefinedName = true;
                var preEngine = adjustData.Engine;
                adjustData.Engine = engine;
                adjustData.CellSource = null;
                var adjusted = false;

                var visitedNames = new GrapeCity.CalcEngine.DynamicArray<DefinedName>(dnCount);
                if (dnCount != 0)
                {
                    var replacedDefinedName = adjustData.Type == GrapeCity.CalcEngine.AdjustType.ReplaceDefinedName ? adjustData.ReplacedDefinedName : null;
                    foreach (var item2 in _definedNameDict.Values)
                    {
                        // _visited stops one object from being adjusted twice, e.g. a built-in
                        // name reached under both its plain and "_xlnm." keys; an already visited
                        // item still counts as adjusted if it is marked changed.
                        if (item2._visited)
                        {
                            if (item2._changedWhenAdjusting)
                            {
                                adjusted = true;
                            }
                            continue;
                        }
                        item2._visited = true;
                        visitedNames.Add(item2);

                        // In a ReplaceDefinedName adjustment, the name being replaced is skipped.
                        // Relative parts resolve against the name's own sheet, or against none for
                        // a workbook-scoped name.
                        if (item2 != replacedDefinedName)
                        {
                            var preReferenceSource = adjustData.CellSource;
                            adjustData.CellSource = item2._worksheet as GrapeCity.CalcEngine.ICalcWorksheet;

                            if (item2.AdjustExpression(ref adjustData) || item2._changedWhenAdjusting)
                            {
                                adjusted = true;
                            }
                            adjustData.CellSource = preReferenceSource;
                        }
                    }
                }

                if (exVarCount != 0)
                {
                    // Saved because each variable sets these two fields from its own settings
                    // before it is adjusted.
                    var preIsOriginContextCell = adjustData.IsOriginContextCell;
                    var preSkipContextCellAdjust = adjustData.SkipContextCellAdjust;
                    foreach (var item2 in externalVariables.Values)
                    {
                        if (item2._visited)
                        {
                            if (item2._changedWhenAdjusting)
                            {
                                adjusted = true;
                            }
                            continue;
                        }
                        item2._visited = true;
                        visitedNames.Add(item2);

                        // A cell-dependent variable is adjusted only for adjust types from
                        // FreeRowInserted upward; any other variable is always adjusted.
                        if (adjustData.Type >= GrapeCity.CalcEngine.AdjustType.FreeRowInserted || !item2.IsCellDependent)
                        {
                            adjustData.IsOriginContextCell = item2.UseOriginContextCell;
                            adjustData.SkipContextCellAdjust = item2.SkipContextCellAdjust;
                            if (item2.AdjustExpression(ref adjustData) || item2._changedWhenAdjusting)
                            {
                                var calcEngine = _workbook._workbookSet._calcEngine;
                                var index = item2._exprRangeIndex;
                                // A changed variable whose calc node is not already untouched is
                                // moved to the untouched node.
                                if (index != 0 && calcEngine._expressionRanges[index].CalcNodeType != CalcNodeType.Untouched)
                                {
                                    calcEngine.MoveToUntouchedCalcNode(index);
                                }
                                adjusted = true;
                            }
                        }
                    }
                    adjustData.IsOriginContextCell = preIsOriginContextCell;
                    adjustData.SkipContextCellAdjust = preSkipContextCellAdjust;
                }
                // Only the items marked in this call have their visited flag reset; items that
                // arrived already marked keep it.
                dnCount = visitedNames._size;

                var array2 = visitedNames._innerArray;
                for (int i = 0; i < dnCount; i++)
                {
                    array2[i]._visited = false;
                }

                adjustData.IsInDefinedName = false;
                adjustData.IgnoreRowRelative = preIgnoreRow;
                adjustData.IgnoreColumnRelative = preIgnoreColumn;
                engine.ExitContext();
                adjustData.Engine = preEngine;

                adjustData._definedNameAdjusted = adjusted;
            }
        }

        #endregion
    }
}
