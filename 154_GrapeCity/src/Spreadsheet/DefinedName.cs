/*
 * Holds a named formula that is either workbook-scoped (no worksheet) or scoped to one worksheet,
 * kept as a parsed, interned Expression or, before parsing, as raw text. Formula text is parsed by
 * the workbook's formula engine: the engine enters a context, parses, rewrites references to
 * explicit sources, exits the context, and then passes the result to the workbook's names
 * collection. Reading a formula back reverses this by unparsing in the name's sheet or workbook
 * context, saving and restoring the engine settings around the call. Renames keep the workbook
 * dictionary, keyed by sheet id plus name, and the sheet dictionary in step, and built-in names
 * get a second "_xlnm." entry. Structural edits reach the name through AdjustExpression, and
 * scoped references from formulas are resolved through GetScopedExpression.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Slicers;
using static GrapeCity.Spreadsheet.UI.IntelliSenseItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Range = GrapeCity.Spreadsheet.API.Range;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The debugger shows "SheetName!Name" for a sheet-scoped name and the bare name for a
    /// workbook-scoped one. The type is hidden from editor member lists.
    /// </summary>
    [DebuggerDisplay("{_worksheet==null?\"\":_worksheet.Name+\"!\",nq}{_name,nq}"), EditorBrowsable(EditorBrowsableState.Never)]
    public class DefinedName : IName, IEquatable<DefinedName>, IDefinedName, IComparable, IComparable<IName>
    {
        #region Fields

        /// <summary>
        /// Reserved names, compared without regard to case. SetName sets the BuiltIn flag when a
        /// rename lands on one of these, so "print_area" counts the same as "Print_Area".
        /// </summary>
        internal static HashSet<string> BuiltInNames;

        /// <summary>
        /// Scope sheet. Null means the name is workbook-scoped, which changes the dictionary key,
        /// the unparse context and the sort order.
        /// </summary>
        internal WorksheetBase _worksheet;
        /// <summary>
        /// Owning workbook. SetName does nothing while this is null, and SetRecentParsedExpression
        /// assigns it.
        /// </summary>
        internal WorkbookBase _workbook;
        string _name;
        internal string _comment;
        /// <summary>
        /// Raw formula text used while no expression exists. RefersToR1C1 and GetRefersTo return it
        /// when _expression is null, and SetRecentParsedExpression clears it once an expression is
        /// installed.
        /// </summary>
        internal string _refersTo;
        /// <summary>
        /// Interned, reference-counted expression. Null marks the name as undefined (see
        /// IsUndefinedName). SetExpression counts up the new instance before removing the old one
        /// from the calc engine.
        /// </summary>
        internal Expression _expression;
        internal DefinedNameExpression<DefinedName> _dnExpression;
        /// <summary>
        /// Bit set of DefinedNameFlags. Hidden drives Visible, BuiltIn adds the "_xlnm." aliases,
        /// WorkbookParameter blanks the formula and blocks setting it, and Parsing guards scoped
        /// lookups.
        /// </summary>
        internal DefinedNameFlags _flags;
        internal bool _visited;

        /// <summary>
        /// Only DefinedNameType.DefinedName lets the IName.SetRefersTo path reach the parser; every
        /// other type returns false at once.
        /// </summary>
        internal DefinedNameType _definedNameType;
        /// <summary>
        /// Set by AdjustExpression whenever an adjustment affected this name. It is read through
        /// IsChangedWhenAdjusting.
        /// </summary>
        internal bool _changedWhenAdjusting;

        #endregion

        /// <summary>
        /// Runs once per type and fills the reserved-name set. Because of the OrdinalIgnoreCase
        /// comparer, later lookups ignore case.
        /// </summary>
        static DefinedName()
        {
            BuiltInNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            BuiltInNames.Add("Print_Area");
            BuiltInNames.Add("Print_Titles");
            BuiltInNames.Add("Criteria");
            BuiltInNames.Add("_FilterDatabase");
            BuiltInNames.Add("Extract");
            BuiltInNames.Add("Consolidate_Area");
            BuiltInNames.Add("Database");
            BuiltInNames.Add("Sheet_Title");
            BuiltInNames.Add("Auto_Activate");
            BuiltInNames.Add("Auto_Close");
            BuiltInNames.Add("Auto_Deactivate");
            BuiltInNames.Add("Auto_Open");
            BuiltInNames.Add("Data_Form");
            BuiltInNames.Add("Recorder");
        }

        /// <summary>
        /// Leaves every field at its default, so a new instance has no workbook, no sheet, no name
        /// and no expression until these are assigned.
        /// </summary>
        internal DefinedName()
        {
        }

        /// <summary>
        /// Context source for unparsing in GetRefersTo. When this is null, GetRefersTo falls back
        /// to the context worksheet argument and then to the workbook itself. Derived types can
        /// override it.
        /// </summary>
        private protected virtual IReferenceSource ExportWorksheet => _worksheet;

        internal virtual bool IsChangedWhenAdjusting => _changedWhenAdjusting;

        /// <summary>
        /// Checks reference identity only: a name counts as referring to itself and not to a
        /// different instance that is equal by value.
        /// </summary>
        bool IDefinedName.IsReferredTo(IDefinedName definedName)
            => (object)this == definedName;

        #region Properties

        /// <summary>
        /// Overridable view of the expression. GetRefersTo and the clipboard export read it through
        /// this property, while RefersToR1C1, RefersToRange and ContainsErrors read the field
        /// directly.
        /// </summary>
        internal virtual Expression Expression => _expression;

        #endregion

        #region Methods

        /// <summary>
        /// Builds the key used in the workbook-wide dictionary: the sheet id in invariant culture,
        /// a "|", then the name. For example, sheet id 3 and name "Total" give "3|Total", while a
        /// workbook-scoped "Total" gives just "Total".
        /// </summary>
        internal string GetGlobalKey()
        {
            if (_worksheet != null)
            {
                return _worksheet._sheetId.ToString(SpreadsheetHelper.InvariantCultureInfo) + "|" + Name;
            }
            return Name;
        }

        /// <summary>
        /// Same key format but for a supplied name. SetName uses it to key the new name before
        /// adding it.
        /// </summary>
        internal string GetGlobalKey(string name)
        {
            if (_worksheet != null)
            {
                return _worksheet._sheetId.ToString(SpreadsheetHelper.InvariantCultureInfo) + "|" + name;
            }
            return name;
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region IName

        /// <summary>
        /// Explicit interface property that forwards to the internal one, so setting it through
        /// IName also raises the change notification.
        /// </summary>
        bool IName.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// Visible is the inverse of the Hidden bit. The setter raises the change notification even
        /// when the value does not change.
        /// </summary>
        internal bool Visible
        {
            get { return (_flags & DefinedNameFlags.Hidden) == 0; }
            set
            {
                if (value)
                {
                    _flags &= ~DefinedNameFlags.Hidden;
                }
                else
                {
                    _flags |= DefinedNameFlags.Hidden;
                }
                RaiseDefinedNameChanged(_workbook);

            }
        }

        /// <summary>
        /// True when the WorkbookParameter bit is set. Such names report an empty formula and a
        /// null range through IName.
        /// </summary>
        bool IName.ValidWorkbookParameter => (_flags & DefinedNameFlags.WorkbookParameter) != 0;

        /// <summary>
        /// The comment is stored without raising any change notification, unlike Visible and Name.
        /// </summary>
        string IName.Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// Renames the name and re-keys it in the dictionaries. A change of case only, such as
        /// "total" to "Total", is skipped entirely because of the case-insensitive comparison, and
        /// so is any rename while no workbook is attached. If the new name is already taken in the
        /// same scope, the method returns with nothing changed and no notification.
        /// </summary>
        internal void SetName(string value)
        {
            if (!string.Equals(_name, value, StringComparison.OrdinalIgnoreCase) && _workbook != null)
            {
                // The workbook dictionary holds every name, with sheet-scoped names stored under
                // their "sheetId|name" key.
                Dictionary<string, DefinedName> dict = _workbook._names._definedNameDict;
                DefinedName dn;
                if (_worksheet != null)
                {
                    Dictionary<string, DefinedName> dictWs = _worksheet._definedNameDict;
                    // The conflict check only looks at the sheet's own dictionary, so the same
                    // name at workbook scope or on another sheet does not block the rename.
                    if (dictWs.TryGetValue(value, out dn))
                    {
                        return;
                    }

                    // The old key is computed before _name is overwritten, because GetGlobalKey
                    // reads Name.
                    string key = GetGlobalKey();
                    dict.Remove(key);
                    dictWs.Remove(_name);
                    // Built-in names are also registered under an "_xlnm." prefix in both
                    // dictionaries, so both aliases are removed here and added back under the new
                    // name below.
                    if ((_flags & DefinedNameFlags.BuiltIn) != 0)
                    {
                        dict.Remove("_xlnm." + key);
                        dictWs.Remove("_xlnm." + _name);
                    }
                    _name = value;
                    key = GetGlobalKey(value);
                    dict.Add(key, this);
                    dictWs.Add(value, this);
                    if ((_flags & DefinedNameFlags.BuiltIn) != 0)
                    {
                        dict.Add("_xlnm." + key, this);
                        dictWs.Add("_xlnm." + value, this);
                    }
                }
                else
                {
                    // For workbook scope the bare name is checked against the workbook dictionary.
                    // Sheet-scoped entries there use "id|name" keys, so they do not count as
                    // conflicts.
                    if (dict.TryGetValue(value, out dn))
                    {
                        return;
                    }

                    dict.Remove(_name);
                    if ((_flags & DefinedNameFlags.BuiltIn) != 0)
                    {
                        dict.Remove("_xlnm." + _name);
                    }
                    _name = value;
                    dict.Add(value, this);
                    if ((_flags & DefinedNameFlags.BuiltIn) != 0)
                    {
                        dict.Add("_xlnm." + value, this);
                    }
                }

                // Tested against the new name after the dictionaries are updated. The flag is only
                // added here and never cleared.
                if (BuiltInNames.Contains(value))
                {
                    _flags |= DefinedNameFlags.BuiltIn;
                }
                RaiseDefinedNameChanged(_workbook);

            }
        }

        string IName.Name
        {
            get { return _name; }
            // Renames the name first and then looks up the slicer cache by the old name. The
            // cache is renamed only when the flags are exactly WorkbookParameter and nothing else.
            set
            {
                // The old name is captured because SetName overwrites _name, and the slicer cache
                // is looked up by the old name.
                string oldName = _name;
                SetName(value);
                // Assumes the owner is a full Workbook. The indexer is given the name as it was
                // before the rename.
                SlicerCache slicerCache = ((Workbook)_workbook).SlicerCaches[oldName];
                if (slicerCache != null && _flags == DefinedNameFlags.WorkbookParameter)
                {
                    slicerCache.SetName(value);
                }
            }
        }

        /// <summary>
        /// Returns empty text for workbook parameters and the raw text when nothing is parsed.
        /// Otherwise it unparses in the context of the scope sheet (null for workbook scope) at row
        /// 0, column 0, so relative references come out relative to the top-left cell.
        /// </summary>
        public string RefersToR1C1
        {
            get
            {
                if ((_flags & DefinedNameFlags.WorkbookParameter) != 0)
                {
                    return "";
                }

                if (_expression == null)
                {
                    return _refersTo ?? "";
                }

                FormulaEngine fe = _workbook._formulaEngine;
                // EnterContext and ExitContext must stay paired, because the formula engine is
                // shared by the whole workbook.
                fe.EnterContext(_worksheet, 0, 0, false);
                string result = fe.Unparse(_expression);
                fe.ExitContext();
                return result;
            }
            set
            {
                // The public setter notifies the UI, whereas the IDefinedName setter passes notify
                // as false.
                SetRefersToR1C1(value, 0, 0);
            }
        }

        string IDefinedName.RefersToR1C1
        {
            get { return RefersToR1C1; }
            set { SetRefersToR1C1(value, 0, 0, false); }
        }

        /// <summary>
        /// Parses the formula relative to (row, column) on the scope sheet, or on the active sheet
        /// for a workbook-scoped name. It does nothing unless the owner is a full Workbook. A parse
        /// failure leaves the name unchanged and sends no notification.
        /// </summary>
        internal void SetRefersToR1C1(string formula, int row, int column, bool notify = true)
        {
            Workbook workbook = _workbook as Workbook;
            if (workbook != null)
            {
                WorksheetBase sheet = _worksheet ?? workbook.ActiveSheet;
                FormulaEngine formulaEngine = workbook._formulaEngine;
                formulaEngine.EnterContext(sheet, row, column, false);
                // Marks this name as being processed during the parse. SetRefersTo passes null
                // here instead.
                formulaEngine.StartProcessingDefinedName(this);
                if (formulaEngine.Parse(formula, out Expression expression, true))
                {
                    // Processing is stopped and the reference auto-correction runs while the
                    // engine context is still entered. The context is then exited before
                    // AcceptExpression runs.
                    formulaEngine.StopProcessingDefinedName();
                    // This path passes the scope sheet as the owner, while SetRefersTo passes
                    // null.
                    expression = AutoCorrectExpression(sheet, _worksheet, formulaEngine, expression);
                    formulaEngine.ExitContext();
                    // The base AcceptExpression always returns true. An override can reject the
                    // expression, in which case nothing is stored but the notification below still
                    // runs.
                    bool accepted = AcceptExpression(expression, row, column);
                    if (accepted)
                    {
                        _workbook._names.SetRefersTo(this, expression);
                    }
                    if (notify)
                    {
                        // The UI is only touched when a UI manager is attached. Data-change
                        // notifications are resumed before the defined-name change is raised.
                        if (workbook._workbookSet._isUIManagerAttached)
                        {
                            workbook._workbookSet._uiManager.ResumeDataChanged(false, true, false);
                            RaiseDefinedNameChanged(_workbook);
                        }
                    }
                }
                else
                {
                    formulaEngine.StopProcessingDefinedName();
                    formulaEngine.ExitContext();
                }
            }
        }

        /// <summary>
        /// Forwards to the UI manager only for a full Workbook with a UI manager attached;
        /// otherwise it does nothing. The workbook is a parameter, so Delete can pass the value it
        /// saved before removing the name.
        /// </summary>
        internal virtual void RaiseDefinedNameChanged(WorkbookBase workbookBase)
        {
            Workbook workbook = workbookBase as Workbook;
            if (workbook != null && workbook._workbookSet._isUIManagerAttached)
            {
                workbook._workbookSet._uiManager.OnDefinedNameChanged(workbook, this);
            }
        }

        /// <summary>
        /// The IName view blanks workbook parameters. The public GetRefersTo does not check that
        /// flag.
        /// </summary>
        string IName.GetRefersTo(int row, int column)
        {
            if ((_flags & DefinedNameFlags.WorkbookParameter) != 0)
            {
                return "";
            }

            return GetRefersTo(row, column);
        }

        /// <summary>
        /// Reference reordering stays off during unparsing unless a derived type overrides this.
        /// GetRefersTo applies the value only for the duration of one unparse.
        /// </summary>
        private protected virtual bool AllowsReferenceReorder => false;

        /// <summary>
        /// For clipboard exports the expression is first resolved against the target workbook, so
        /// references to its own sheets become text-named sources; other exports unparse as they
        /// are.
        /// </summary>
        internal string GetRefersTo(int contextRow, int contextColumn, ExportContext context)
        {
            if (context.Clipboard)
            {
                return GetRefersTo(contextRow, contextColumn, Expression != null ? ResolveExpressionToWorkbook(Expression, context.Workbook) : null);
            }
            return GetRefersTo(contextRow, contextColumn);
        }

        /// <summary>
        /// Recursively rewrites references to worksheets of the given workbook into undefined
        /// sources that name the workbook and sheet by text. Hidden names are inlined along the
        /// way. Each case returns the original instance when nothing below it changed, so unchanged
        /// subtrees are shared and callers can detect a change by reference comparison.
        /// </summary>
        private protected static Expression ResolveExpressionToWorkbook(Expression expression, WorkbookBase workbook)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.SourceReferenceOperator:
                    {
                        ReferenceOperatorExpression sourceOperator = (ReferenceOperatorExpression)expression;
                        // The left operand of a source operator is cast to a constant reference
                        // source without a check.
                        ConstantExpression<IReferenceSource> sourceExpression = (ConstantExpression<IReferenceSource>)sourceOperator._leftExpr;
                        Expression right = ResolveExpressionToWorkbook(sourceOperator._rightExpr, workbook);
                        Worksheet worksheet;
                        // Only sheets that belong to the given workbook are replaced. A source
                        // from another workbook is kept, but the node is still rebuilt if the
                        // right side changed.
                        if ((worksheet = sourceExpression.ConstantValue as Worksheet) != null && worksheet._workbook == workbook)
                        {
                            Expression undefinedSource = new UndefinedReferenceSourceExpression(((Workbook)workbook).Name, worksheet.Name);
                            return SourceOperatorExpression.Create(workbook._formulaEngine, ref undefinedSource, right);
                        }
                        else if (right != sourceOperator._rightExpr)
                        {
                            // Rebuilt with the original source when only the referenced part
                            // changed.
                            return SourceOperatorExpression.Create(workbook._formulaEngine, ref sourceOperator._leftExpr, right);
                        }
                    }
                    break;
                case ExpressionTypes.RangeOperator:
                    {
                        ReferenceOperatorExpression rangeOperator = (ReferenceOperatorExpression)expression;
                        Expression left = ResolveExpressionToWorkbook(rangeOperator._leftExpr, workbook);
                        Expression right = ResolveExpressionToWorkbook(rangeOperator._rightExpr, workbook);
                        // A new range node is created only when either end changed.
                        if (left != rangeOperator._leftExpr || right != rangeOperator._rightExpr)
                        {
                            return RangeOperatorExpression.Create(workbook._formulaEngine, left, right, false);
                        }
                    }
                    break;
                case ExpressionTypes.ReferenceSource:
                    Worksheet sourceWorksheet;
                    if ((sourceWorksheet = ((ReferenceSourceExpression)expression).ConstantValue as Worksheet) != null && sourceWorksheet._workbook == workbook)
                    {
                        return new UndefinedReferenceSourceExpression(((Workbook)workbook).Name, sourceWorksheet.Name);
                    }
                    break;
                // Complement nodes leave the switch and are returned unchanged, without visiting
                // their children.
                case ExpressionTypes.Complement:
                    break;
                // Plain references, ranges and errors contain no sheet source and are returned as
                // they are.
                case ExpressionTypes.Error:
                case ExpressionTypes.Reference:
                case ExpressionTypes.Range:
                case ExpressionTypes.RectangleRange:
                    return expression;
                case ExpressionTypes.IntersectOperator:
                    {
                        ReferenceOperatorExpression intersectOperator = (ReferenceOperatorExpression)expression;
                        Expression left = ResolveExpressionToWorkbook(intersectOperator._leftExpr, workbook);
                        Expression right = ResolveExpressionToWorkbook(intersectOperator._rightExpr, workbook);
                        if (left != intersectOperator._leftExpr || right != intersectOperator._rightExpr)
                        {
                            return IntersectOperatorExpression.Create(left, right);
                        }
                    }
                    break;
                case ExpressionTypes.UnionOperator:
                    {
                        ReferenceOperatorExpression unionOperator = (ReferenceOperatorExpression)expression;
                        Expression left = ResolveExpressionToWorkbook(unionOperator._leftExpr, workbook);
                        Expression right = ResolveExpressionToWorkbook(unionOperator._rightExpr, workbook);
                        if (left != unionOperator._leftExpr || right != unionOperator._rightExpr)
                        {
                            return UnionOperatorExpression.Create(left, right);
                        }
                    }
                    break;
                // A reference to a defined name is replaced by that name's own resolved expression
                // only when the name is defined and hidden. Visible names are kept as name
                // references.
                case ExpressionTypes.LateBinding:
                    DefinedName definedName;
                    if ((definedName = ((DefinedNameExpression<DefinedName>)expression).GetDefinedName() as DefinedName) != null && !definedName.IsUndefinedName() && !definedName.Visible)
                    {
                        return ResolveExpressionToWorkbook(definedName.Expression, workbook);
                    }
                    break;
                // Generic nodes: only children flagged SourceDependent or ContainsDefinedName are
                // visited, and the node is cloned once, on the first changed child. For a
                // three-argument function where only the second argument changes, one clone is
                // made, slot 1 is replaced, and the other two children are shared.
                default:
                    {
                        Expression result = expression;
                        bool isOriginal = true;
                        int i = 0, expressionCount = expression.ExpressionCount;
                        while (i < expressionCount)
                        {
                            Expression child = expression.GetExpression(i);
                            if ((child._exprFlags & (ExpressionFlags.SourceDependent | ExpressionFlags.ContainsDefinedName)) != 0)
                            {
                                Expression resolvedChild = ResolveExpressionToWorkbook(child, workbook);
                                if (resolvedChild != child)
                                {
                                    if (isOriginal)
                                    {
                                        result = expression.Clone(workbook._formulaEngine);
                                        isOriginal = false;
                                    }
                                    result.SetExpression(i, resolvedChild);
                                }
                            }
                            i++;
                        }
                        return result;
                    }
            }
            return expression;
        }

        /// <summary>
        /// Unparses the given expression. A null expression returns the raw _refersTo, which may
        /// itself be null, unlike RefersToR1C1 which turns null into empty text. The context source
        /// is ExportWorksheet, then the contextWorksheet argument, and finally the workbook.
        /// </summary>
        internal string GetRefersTo(int contextRow, int contextColumn, Expression expression, Worksheet contextWorksheet = null)
        {
            if (expression == null)
            {
                return _refersTo;
            }

            FormulaEngine fe = _workbook._formulaEngine;
            IReferenceSource ws = ExportWorksheet ?? contextWorksheet;
            if (ws != null)
            {
                fe.EnterContext(ws, contextRow, contextColumn);
            }
            else
            {
                fe.EnterContext((IReferenceSource)_workbook, contextRow, contextColumn);
            }
            // Saves three engine settings, forces full syntax and index wrapping for this unparse,
            // and then restores them before leaving the context. The caller sees the engine as it
            // was.
            bool isOldAllowReferenceReorder = fe.AllowReferenceReorder;
            bool isOldIndexesWrappingEnabled = fe.IndexesWrappingEnabled;
            bool isOldFullSyntaxRequired = fe.IsRequiredFullSyntax;

            fe.AllowReferenceReorder = AllowsReferenceReorder;
            fe.IndexesWrappingEnabled = true;
            fe.IsRequiredFullSyntax = true;
            string result = fe.Unparse(expression);
            fe.IsRequiredFullSyntax = isOldFullSyntaxRequired;
            fe.IndexesWrappingEnabled = isOldIndexesWrappingEnabled;
            fe.AllowReferenceReorder = isOldAllowReferenceReorder;
            fe.ExitContext();
            return result;
        }

        /// <summary>
        /// Goes through the overridable Expression property, so derived types can supply a
        /// different expression.
        /// </summary>
        public string GetRefersTo(int contextRow, int contextColumn)
            => GetRefersTo(contextRow, contextColumn, Expression);

        /// <summary>
        /// The IName path only allows ordinary defined names; every other type returns false
        /// without parsing.
        /// </summary>
        bool IName.SetRefersTo(int contextRow, int contextColumn, string refersTo) =>
            _definedNameType == DefinedNameType.DefinedName && SetRefersTo(contextRow, contextColumn, refersTo);

        /// <summary>
        /// Parses refersTo directly from a pinned character buffer and returns whether the
        /// expression was accepted. Workbook parameters, owners that are not a full Workbook, and
        /// parse failures return false with no notification. Once parsing succeeds, the
        /// name-changed event is raised even when the expression was rejected.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public virtual unsafe bool SetRefersTo(int contextRow, int contextColumn, string refersTo)
        {
            if ((_flags & DefinedNameFlags.WorkbookParameter) == 0)
            {
                Workbook workbook = _workbook as Workbook;
                if (workbook != null)
                {
                    FormulaEngine formulaEngine = workbook._formulaEngine;
                    // A workbook-scoped name uses the active sheet as its parse context.
                    formulaEngine.EnterContext(_worksheet ?? workbook.ActiveSheet, contextRow, contextColumn);
                    // Passes null rather than this, unlike SetRefersToR1C1.
                    formulaEngine.StartProcessingDefinedName(null);
                    fixed (char* chars = refersTo)
                    {
                        if (formulaEngine.Parse(chars, refersTo.Length, out Expression expression, false))
                        {
                            formulaEngine.StopProcessingDefinedName();
                            // Auto-correction here uses the active sheet with no owner sheet, even
                            // for a sheet-scoped name. The engine context is exited only after the
                            // expression is stored.
                            expression = AutoCorrectExpression(workbook.ActiveSheet, null, formulaEngine, expression);
                            bool accepted = AcceptExpression(expression, contextRow, contextColumn);
                            if (accepted)
                            {
                                workbook._names.SetRefersTo(this, expression);
                            }
                            formulaEngine.ExitContext();
                            if (workbook._workbookSet._isUIManagerAttached)
                            {
                                workbook._workbookSet._uiManager.ResumeDataChanged(false, true, false);
                            }
                            RaiseDefinedNameChanged(_workbook);
                            return accepted;
                        }
                        else
                        {
                            formulaEngine.StopProcessingDefinedName();
                            formulaEngine.ExitContext();
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stores an already parsed expression at context (0, 0), with no parsing, auto-correction
        /// or notification. Workbook parameters and owners that are not a full Workbook are
        /// ignored.
        /// </summary>
        internal bool SetRefersTo(Expression expr)
        {
            if ((_flags & DefinedNameFlags.WorkbookParameter) == 0)
            {
                if (_workbook is Workbook workbook)
                {
                    var successfully = AcceptExpression(expr, 0, 0);
                    if (successfully)
                    {
                        workbook._names.SetRefersTo(this, expr);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the expression so that references carry an explicit source. This happens when
        /// the expression depends on cell information, contains a 3-D range, or returns a
        /// reference. Any other expression is returned as the same instance.
        /// </summary>
        internal virtual Expression AutoCorrectExpression(IReferenceSource activeSheet, WorksheetBase ownerWorksheet, FormulaEngine formulaEngine, Expression expr)
        {
            if ((expr._exprFlags & (ExpressionFlags.CellInformationDependent | ExpressionFlags.Range3Dim)) != 0
                || expr.ReturnedType() == ExpressionFlags.Reference)
            {
                return CalculationEngine.SetExplicitReferenceSource(expr, activeSheet, ownerWorksheet, formulaEngine);
            }
            return expr;
        }

        bool IDefinedName.IsAutoCorrectPreferred()
        {
            return IsAutoCorrectPreferred();
        }

        /// <summary>
        /// The base class prefers auto-correction; derived types can override this.
        /// </summary>
        protected virtual bool IsAutoCorrectPreferred()
        {
            return true;
        }

        /// <summary>
        /// Installs an expression produced elsewhere. It auto-corrects when an active sheet is
        /// given, interns the expression in the calc engine, counts up the reference, clears the
        /// raw text and attaches the workbook. A null expression leaves every field, including
        /// _workbook, as it was.
        /// </summary>
        internal void SetRecentParsedExpression(Expression expression, WorkbookBase workbook, WorksheetBase worksheet, Worksheet activeSheet)
        {
            if (activeSheet != null && expression != null)
            {
                expression = AutoCorrectExpression(activeSheet, worksheet, workbook._formulaEngine, expression);
            }
            if (expression != null)
            {
                expression = workbook._workbookSet._calcEngine.Intern(expression);
                expression.IncreaseRefCount();
                _expression = expression;
                _refersTo = null;
                _workbook = workbook;
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when the name is detached. The workbook and calc engine are captured first,
        /// then the name is removed, pending finalization is flushed, and the saved workbook is
        /// notified.
        /// </summary>
        public void Delete()
        {
            WorkbookBase workbook = _workbook;
            if (workbook != null)
            {
                CalculationEngine calcEngine = workbook._workbookSet._calcEngine;
                DeleteInternal();
                calcEngine?.ExecutePendingFinalize(true);
                RaiseDefinedNameChanged(workbook);
            }
        }

        /// <summary>
        /// Removes the name through the workbook's names collection. With the default notifyUI of
        /// false, no event is raised here; Delete raises it itself afterwards.
        /// </summary>
        internal virtual void DeleteInternal(bool notifyUI = false)
        {
            var workbook = _workbook;
            _workbook._names.Delete(this, notifyUI);
            if (notifyUI)
            {
                RaiseDefinedNameChanged(workbook);
            }
        }

        /// <summary>
        /// An undefined name (no expression) reports no errors.
        /// </summary>
        public bool ContainsErrors()
        {
            return _expression != null && ContainsErrors(_expression);
        }

        /// <summary>
        /// Walks the tree looking for an error node. Leaf types return false, including Defined, so
        /// another name's formula is not inspected. A source operator counts as an error only when
        /// it carries both the Error and Name flags. A chain of single-child nodes is followed in
        /// the loop instead of recursing; nodes with several children recurse into each child.
        /// </summary>
        bool ContainsErrors(Expression expr)
        {
            for (; ; )
            {
                switch (expr._exprType)
                {
                    case ExpressionTypes.Constant:
                    case ExpressionTypes.Subscript:
                    case ExpressionTypes.Operator:
                    case ExpressionTypes.Bool:
                    case ExpressionTypes.Variant:
                    case ExpressionTypes.Integer:
                    case ExpressionTypes.Number:
                    case ExpressionTypes.String:
                    case ExpressionTypes.Reference:
                    case ExpressionTypes.Range:
                    case ExpressionTypes.RectangleRange:
                    case ExpressionTypes.Defined:
                    case ExpressionTypes.ReferenceSource:
                        return false;
                    case ExpressionTypes.Error:
                        return true;
                    case ExpressionTypes.SourceReferenceOperator:
                        if ((expr._exprFlags & (ExpressionFlags.Error | ExpressionFlags.Name)) == (ExpressionFlags.Error | ExpressionFlags.Name))
                        {
                            return true;
                        }
                        break;
                }

                // Any node type not decided by the switch, including a source operator without
                // both flags, falls through to its children here. No children means no error.
                int expressionCount = expr.ExpressionCount;
                if (expressionCount == 0)
                {
                    return false;
                }
                if (expressionCount != 1)
                {
                    for (int i = 0; i < expressionCount; i++)
                    {
                        if (ContainsErrors(expr.GetExpression(i)))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                expr = expr.GetExpression(0);
            }
        }

        #region IName

        /// <summary>
        /// Null for a workbook-scoped name, and also when the scope sheet does not implement
        /// IWorksheet.
        /// </summary>
        IWorksheet IName.Worksheet
        {
            get { return _worksheet as IWorksheet; }
        }

        /// <summary>
        /// Evaluates the expression with the active sheet as context at (row, column). A negative
        /// row takes the active cell's row, and its column too if column is negative. For example,
        /// (-1, 5) uses the active row and column 5, and (2, -1) uses row 2 and the active column.
        /// The result is null for workbook parameters, undefined names, evaluation errors and
        /// values that are not references.
        /// </summary>
        IRange IName.RefersToRange(int row, int column)
        {
            if ((_flags & DefinedNameFlags.WorkbookParameter) != 0)
            {
                return null;
            }

            Expression expr = _expression;
            if (expr != null)
            {
                var sheet = ((Workbook)_workbook).ActiveSheet;
                if (row < 0)
                {
                    sheet._view.GetActiveCell(out row, out int activeColumn);
                    if (column < 0)
                    {
                        column = activeColumn;
                    }
                }
                else if (column < 0)
                {
                    sheet._view.GetActiveCell(out _, out column);
                }
                // Borrows the calc engine's shared evaluation context. Entering the context,
                // allocating the value and changing the wrapping setting are all undone at the
                // end, in reverse order.
                var context = sheet._workbookSet._calcEngine._evaluationContext;
                context.EnterContext(sheet, row, column);
                bool isOldIndexesWrappingEnabled = context._indexesWrappingEnabled;
                context._indexesWrappingEnabled = true;
                var value = context.AllocValue();

                expr.EvaluateCore(context, value, true);
                IRange result;

                if (context.Error == CalcError.None)
                {
                    // The range is placed on the sheet the value refers to. If that source is not
                    // a Worksheet, the cast yields null.
                    if (value._refSource != null)
                    {
                        sheet = value._refSource as Worksheet;
                    }
                    switch (value._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Reference:
                        case GrapeCity.CalcEngine.ValueType.RectangleRange:
                            // One rectangle from (row, column) to (row2, column2).
                            result = new Range(sheet, value._row, value._column, value._row2, value._column2, true);
                            break;
                        case GrapeCity.CalcEngine.ValueType.MultiRange:
                            {
                                int count;
                                // Combines the references into as few ranges as possible. A
                                // reference contained in a kept range is dropped, and one that
                                // overlaps a kept range is kept as its own range. For example, A1:B2 followed
                                // by A1 gives just A1:B2.
                                Range[] ranges = new Range[count = value.ReferenceCount];
                                // The array is sized for every reference; rangeCount counts the
                                // slots actually filled.
                                int rangeCount = 0;
                                for (int j = 0; j < count; j++)
                                {
                                    RangeReference reference = value.GetReference(context, j);
                                    bool merged = false;
                                    for (int k = 0; k < rangeCount; k++)
                                    {
                                        if (ranges[k].Contains(ref reference))
                                        {
                                            merged = true;
                                            break;
                                        }
                                        else if (ranges[k].IsOverlapped(ref reference))
                                        {
                                            ranges[rangeCount++] = new Range(sheet, reference);
                                            merged = true;
                                            break;
                                        }
                                    }
                                    if (!merged)
                                    {
                                        ranges[rangeCount++] = new Range(sheet, reference);
                                    }
                                }
                                // Trimmed only when some references were dropped because an
                                // earlier range already contained them.
                                if (rangeCount != ranges.Length)
                                {
                                    Array.Resize(ref ranges, rangeCount);
                                }
                                result = new MultiRange(sheet, ranges);
                            }
                            break;
                        default:
                            result = null;
                            break;
                    }
                }
                else
                {
                    result = null;
                }

                context._indexesWrappingEnabled = isOldIndexesWrappingEnabled;
                context.DeallocValue();
                context.ExitContext(true);
                return result;
            }
            return null;
        }

        #endregion

        #region IDefinedName

        Expression IDefinedName.Expression
        {
            get { return _expression; }
        }

        string IDefinedName.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// Virtual accessor for the name. The internal setter writes the field directly, bypassing
        /// the dictionaries and notifications that SetName maintains.
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        /// <summary>
        /// Null for workbook scope. A scope sheet that is not an ICalcWorksheet makes the cast
        /// throw.
        /// </summary>
        ICalcWorksheet IDefinedName.Scope
        {
            get { return (ICalcWorksheet)_worksheet; }
        }

        ICalcWorkbook IDefinedName.Workbook
        {
            get { return (ICalcWorkbook)_workbook; }
        }

        bool IDefinedName.IsUndefinedName()
        {
            return IsUndefinedName();
        }

        /// <summary>
        /// Undefined means there is no parsed expression, even if raw _refersTo text is present.
        /// </summary>
        public bool IsUndefinedName()
        {
            return _expression == null;
        }

        /// <summary>
        /// True while the Parsing bit is set.
        /// </summary>
        bool IDefinedName.IsParsing()
        {
            return ((_flags & DefinedNameFlags.Parsing) != 0);
        }

        #endregion

        #region IEquatable<DefinedName>

        /// <summary>
        /// Equal when both objects are DefinedName instances with the same sheet, the same
        /// workbook, the same name ignoring case, and the same or equal expressions.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DefinedName other && Equals(other);
        }

        #endregion

        #region IComparable

        /// <summary>
        /// Orders names within one workbook and sheet by name (with nulls first). Workbook-scoped
        /// names come before sheet-scoped ones, sheet-scoped names are ordered by sheet id, and
        /// names from different workbooks are ordered by workbook name only. Against non-name
        /// objects, a name sorts before workbooks, worksheets and undefined sources, and after
        /// anything else, null included.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (obj is DefinedName other)
            {
                var workbook = _workbook;
                var otherWorkbook = other._workbook;
                if (workbook == otherWorkbook)
                {
                    var worksheet = _worksheet;
                    var otherWorksheet = other._worksheet;
                    if (worksheet == otherWorksheet)
                    {
                        string name = _name;
                        if (name == null)
                        {
                            if (other._name != null)
                            {
                                return -1;
                            }
                            return 0;
                        }
                        else
                        {
                            return name.CompareTo(other._name);
                        }
                    }
                    else if (worksheet == null)
                    {
                        return -1;
                    }
                    else if (otherWorksheet != null)
                    {
                        // The difference of the sheet ids; for example, ids 2 and 5 give -3,
                        // putting the first sheet's name earlier.
                        return worksheet._sheetId - otherWorksheet._sheetId;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    // Names from two different workbooks with the same workbook name compare as 0,
                    // whatever the names themselves are.
                    string name = workbook._name;
                    if (name == null)
                    {
                        if (otherWorkbook._name != null)
                        {
                            return -1;
                        }
                        return 0;
                    }
                    else
                    {
                        return name.CompareTo(otherWorkbook._name);
                    }
                }
            }
            if (obj is UndefinedReferenceSource || obj is WorkbookBase || obj is WorksheetBase)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Mixes the name's string hash with the scope sheet id, using 0 for a null or empty name
        /// and 0 for workbook scope. The workbook and the expression are not part of the hash.
        /// </summary>
        public override int GetHashCode()
        {
            string v = _name;
            int num = 84696351 ^ (string.IsNullOrEmpty(v) ? 0 : v.GetHashCode());
            WorksheetBase worksheetBase = _worksheet;
            return num * 16777619 ^ ((worksheetBase == null) ? 0 : worksheetBase._sheetId);
        }

        #endregion

        #region IEquatable<DefinedName>

        /// <summary>
        /// The scope, workbook and name are checked first; then two undefined names are equal, and
        /// defined names compare their expressions by reference before calling Equals.
        /// </summary>
        public bool Equals(DefinedName other)
        {
            if (_worksheet == other._worksheet && _workbook == other._workbook && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase))
            {
                if (_expression == null)
                {
                    return other._expression == null;
                }
                return other._expression != null && (_expression == other._expression || _expression.Equals(other._expression));
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Applies a structural edit by dispatching on the adjust type. A null result marks the
        /// name as changed and clears NeedAddToUntouchCalNode. The same instance counts as changed
        /// only when NeedAddToUntouchCalNode was set. A new instance is installed through
        /// SetExpression and returns true; that is the only path that returns true.
        /// </summary>
        internal virtual bool AdjustExpression(ref AdjustExpressionData adjustData)
        {
            if (_expression != null)
            {
                Expression result;

                switch (adjustData.Type)
                {
                    case AdjustType.SwapRangeName:
                        result = _expression.Swap(ref adjustData);
                        break;

                    case AdjustType.InsertRows:
                        result = _expression.InsertRows(ref adjustData);
                        break;

                    case AdjustType.InsertCols:
                        result = _expression.InsertColumns(ref adjustData);
                        break;

                    case AdjustType.DeleteRows:
                        result = _expression.RemoveRows(ref adjustData);
                        break;

                    case AdjustType.DeleteCols:
                        result = _expression.RemoveColumns(ref adjustData);
                        break;

                    case AdjustType.MoveRange:
                        result = _expression.Move(ref adjustData);
                        break;

                    case AdjustType.StructuredReferenceChanged:
                    case AdjustType.TableCalculatedColumnRefChanged:
                        result = _expression.OnStructuredReferenceChanged(ref adjustData);
                        break;

                    // Name removal and name refresh only affect expressions flagged as containing
                    // a defined name; any other expression returns false at once.
                    case AdjustType.RemovedDefinedName:
                        if ((_expression._exprFlags & ExpressionFlags.DefinedName) != 0)
                        {
                            result = _expression.OnRemovedDefinedName(adjustData.RemovedDefinedName, adjustData.ReplacedDefinedName, adjustData.Engine);
                        }
                        else
                        {
                            return false;
                        }
                        break;

                    case AdjustType.RefreshDefinedName:
                        if ((_expression._exprFlags & ExpressionFlags.DefinedName) != 0)
                        {
                            result = _expression.RefreshDefinedName(adjustData.ReplacedDefinedName, adjustData.ReferenceSource, adjustData.Engine, true, ref adjustData.NeedAddToUntouchCalNode, true);
                        }
                        else
                        {
                            return false;
                        }
                        break;

                    // Sheet renames, slicer cache renames, renamed sources and external path
                    // changes all share one handler.
                    case AdjustType.RenamedSheet:
                    case AdjustType.SlicerCacheNameChanged:
                    case AdjustType.RenamedReferenceSource:
                    case AdjustType.ExternalWorkbookPathChanged:
                        result = _expression.OnReferenceSourcePositionChanged(ref adjustData);
                        break;

                    default:
                        return false;
                }

                if (result == null)
                {
                    if (adjustData.IsTrackingDependentCells)
                    {
                        adjustData.AddDependentDefinedName(this);
                    }

                    _changedWhenAdjusting = true;
                    adjustData.NeedAddToUntouchCalNode = false;
                }
                else if (_expression == result)
                {
                    if (adjustData.NeedAddToUntouchCalNode)
                    {
                        if (adjustData.IsTrackingDependentCells)
                        {
                            adjustData.AddDependentDefinedName(this);
                        }

                        _changedWhenAdjusting = true;
                        adjustData.NeedAddToUntouchCalNode = false;
                    }
                }
                else
                {
                    if (adjustData.IsTrackingDependentCells)
                    {
                        adjustData.AddDependentDefinedName(this);
                    }

                    WorkbookSet workbookSet;
                    // Without a workbook set, nothing is installed and the method returns false,
                    // though the name may already have been recorded as a dependent.
                    if ((workbookSet = _workbook._workbookSet) != null)
                    {
                        SetExpression(workbookSet._calcEngine, result);
                        _changedWhenAdjusting = true;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Interns the new expression and counts it up before removing the old one. If interning
        /// returns the very instance already held, its count rises first and the removal then
        /// brings it back, so it is not released in between.
        /// </summary>
        internal void SetExpression(CalculationEngine calcEngine, Expression newExpression)
        {
            newExpression = calcEngine.Intern(newExpression);
            newExpression.IncreaseRefCount();
            if (_expression != null)
            {
                calcEngine.Remove(_expression);
            }

            ChangeExpression(newExpression);
        }

        /// <summary>
        /// Overridable hook; the base version only assigns the field.
        /// </summary>
        protected internal virtual void ChangeExpression(Expression newExpression)
        {
            _expression = newExpression;
        }

        /// <summary>
        /// The base class accepts every expression. When an override returns false, the setters
        /// skip storing the expression.
        /// </summary>
        internal virtual bool AcceptExpression(Expression expression, int row, int column)
        {
            return true;
        }

        /// <summary>
        /// The base class has no evaluation of its own and returns null.
        /// </summary>
        internal virtual Value EvaluateCoreInternal(EvaluationContext context, bool rebuild)
        {
            return null;
        }

        /// <summary>
        /// Each call wraps this name in a new expression object.
        /// </summary>
        DefinedNameExpression IDefinedName.GetDefinedNameExpression()
        {
            return new DefinedNameExpression<DefinedName>(this);
        }

        /// <summary>
        /// Decides which name a scoped reference in a formula actually means. A null scope gives a
        /// bare reference for a sheet-scoped name and a workbook-qualified reference for a
        /// workbook-scoped one. Names whose Parsing bit is set are skipped unless allowParsing is
        /// true. When no better match is found, the scope is wrapped around this name.
        /// </summary>
        Expression IDefinedName.GetScopedExpression(FormulaEngine engine, Expression scope, bool allowParsing)
        {
            if (scope == null)
            {
                if (_worksheet != null)
                {
                    return new DefinedNameExpression<DefinedName>(this);
                }
                return new DefinedNameScopedExpression(new WorkbookReferenceExpression((Workbook)_workbook), new DefinedNameExpression<DefinedName>(this));
            }
            // An internal source that is not flagged as the current workbook: the name is looked
            // up on the scope sheet first.
            if ((scope._exprFlags & ExpressionFlags.CurrentWorkbook) == 0
                && ((ConstantExpression<IReferenceSource>)scope).ConstantValue != null)
            {
                var source = ((ConstantExpression<IReferenceSource>)scope).ConstantValue;
                var sourceWorksheet = source as WorksheetBase;
                DefinedName scopedName;
                // A sheet-local name with the same spelling on the referenced sheet wins over this
                // name.
                if (sourceWorksheet != null && sourceWorksheet._definedNameDict != null && sourceWorksheet._definedNameDict.TryGetValue(_name, out scopedName))
                {
                    if (allowParsing || (scopedName._flags & DefinedNameFlags.Parsing) == 0)
                    {
                        return new DefinedNameScopedExpression(scope, new DefinedNameExpression<DefinedName>(scopedName));
                    }
                }
                else
                {
                    // When there is no match on the referenced sheet, a same-named local name on
                    // the current context sheet of the same workbook is tried. This is skipped
                    // when the scope is flagged as the current sheet. If that match is still being
                    // parsed, this name is used with the original scope instead.
                    Workbook sourceWorkbook = sourceWorksheet == null ? (Workbook)source : sourceWorksheet._workbook;
                    if ((scope._exprFlags & ExpressionFlags.CurrentSheet) == 0
                        && engine.ReferenceSource is WorksheetBase contextWorksheet
                        && contextWorksheet != sourceWorksheet
                        && contextWorksheet._workbook == sourceWorkbook
                        && contextWorksheet._definedNameDict != null
                        && contextWorksheet._definedNameDict.TryGetValue(_name, out scopedName))
                    {
                        if (allowParsing || (scopedName._flags & DefinedNameFlags.Parsing) == 0)
                        {
                            return new DefinedNameScopedExpression(new ReferenceSourceExpression(contextWorksheet), new DefinedNameExpression<DefinedName>(scopedName));
                        }
                        return new DefinedNameScopedExpression(scope, new DefinedNameExpression<DefinedName>(this));
                    }
                    // Next comes the workbook-level name of the source workbook. If none exists
                    // and the context is a workbook, the first sheet's local name is tried.
                    scopedName = sourceWorkbook._names.GetInternal(_name, null);
                    if (scopedName != null)
                    {
                        if (allowParsing || (scopedName._flags & DefinedNameFlags.Parsing) == 0)
                        {
                            return new DefinedNameScopedExpression(new WorkbookReferenceExpression(sourceWorkbook), new DefinedNameExpression<DefinedName>(scopedName));
                        }
                    }
                    else if ((scope._exprFlags & ExpressionFlags.CurrentSheet) == 0
                        && engine.ReferenceSource is WorkbookBase contextWorkbook && contextWorkbook.GetWorksheetCount() > 0)
                    {
                        sourceWorksheet = contextWorkbook.GetWorksheetBase(0);
                        scopedName = contextWorkbook._names.GetInternal(_name, sourceWorksheet);
                        if (scopedName != null)
                        {
                            return new DefinedNameScopedExpression(new ReferenceSourceExpression(sourceWorksheet), new DefinedNameExpression<DefinedName>(scopedName));
                        }
                    }
                }
            }
            else
            {
                DefinedName scopedName;
                ExternalWorksheet externalWorksheet = null;
                ExternalWorkbook externalWorkbook = null;
                Expression externalSource = null;
                // A workbook reference defers to a same-named local name on the context sheet of
                // that workbook. The context source is cast to Worksheet without a check.
                if (scope is WorkbookReferenceExpression workbookReference)
                {
                    if (engine.ReferenceSource != null)
                    {
                        var contextWorksheet = (Worksheet)((SpreadsheetFormulaEngine)engine).ReferenceSource;
                        if (contextWorksheet._workbook == workbookReference._workbook
                            && contextWorksheet._definedNameDict != null
                            && contextWorksheet._definedNameDict.TryGetValue(_name, out scopedName))
                        {
                            return new DefinedNameScopedExpression(new ReferenceSourceExpression(contextWorksheet), new DefinedNameExpression<DefinedName>(scopedName));
                        }
                    }
                }
                else if (scope is ExternalWorkbookReferenceExpression externalWorkbookReference)
                {
                    externalWorkbook = externalWorkbookReference._workbook;
                    externalSource = externalWorkbookReference;
                }
                else if (scope is ExternalReferenceSourceExpression externalReferenceSource)
                {
                    externalWorksheet = externalReferenceSource._worksheet;
                    externalWorkbook = externalWorksheet._externalWorkbook;
                    externalSource = externalReferenceSource;
                }

                // For external sources, the external workbook's own names are searched first, at
                // sheet scope when a sheet is given.
                if (externalSource != null)
                {
                    scopedName = externalWorkbook._names.GetInternal(Name, externalWorksheet);
                    if (scopedName != null)
                    {
                        return new DefinedNameScopedExpression(externalSource, new DefinedNameExpression<DefinedName>(scopedName));
                    }
                    // For a linked external workbook with no sheet given, a name on the associated
                    // workbook's first sheet is mirrored into the external names once and reused
                    // on later lookups.
                    if (externalWorksheet == null && externalWorkbook.IsLinked())
                    {
                        Workbook associatedWorkbook = externalWorkbook._associatedWorkbook;
                        Worksheet firstWorksheet = associatedWorkbook.GetWorksheet(0);
                        var sourceName = associatedWorkbook._names.GetInternal(Name, firstWorksheet);
                        if (sourceName != null)
                        {
                            ExternalWorksheet linkedWorksheet = externalWorkbook.GetExternalWorksheet(firstWorksheet, true);
                            if (!externalWorkbook._names.TryGetDefinedName(linkedWorksheet, Name, out scopedName))
                            {
                                ExternalDefinedName externalName = new ExternalDefinedName(sourceName);
                                externalWorkbook._names.AddDefinedName(linkedWorksheet, externalName);
                                scopedName = externalName;
                            }
                            return new DefinedNameScopedExpression(new ExternalReferenceSourceExpression(linkedWorksheet), new DefinedNameExpression<DefinedName>(scopedName));
                        }
                    }
                }
            }
            // Fallback: the original scope wrapped around this name.
            return new DefinedNameScopedExpression(scope, new DefinedNameExpression<DefinedName>(this));
        }

        /// <summary>
        /// Each call creates a new function object bound to this name and the given expression.
        /// </summary>
        Function IDefinedName.CreateHighlightDelegateFunction(DelegateExpression expression)
        {
            return new LambdaDelegateFunction(this, expression);
        }

        #region IComparable<IName>

        /// <summary>
        /// Orders IName items by name, using the current culture and ignoring case. On a tie, a
        /// workbook-scoped name returns 1, a sheet-scoped name against a workbook-scoped one
        /// returns -1, and two sheet-scoped names compare their sheet names.
        /// </summary>
        int IComparable<IName>.CompareTo(IName other)
        {
            int cmp = string.Compare(_name, other.Name, StringComparison.CurrentCultureIgnoreCase);
            if (cmp != 0)
            {
                return cmp;
            }

            WorksheetBase currentWorksheetBase = _worksheet;
            if (currentWorksheetBase == null)
            {
                return 1;
            }

            var otherWorksheetBase = other.Worksheet;
            if (otherWorksheetBase == null)
            {
                return -1;
            }

            return string.Compare(currentWorksheetBase.Name, otherWorksheetBase.Name, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion

        /// <summary>
        /// Stored as uint so that the Parsing bit can use the top bit.
        /// </summary>
        [Flags]
        internal enum DefinedNameFlags : uint
        {
            None = 0,

            Hidden = 1 << 0,    // See ECMA376. 18.2.5 definedName (Defined Name). "hidden" attribute.
            XLMMacro = 1 << 1,
            VBAMacro = 1 << 2,
            Macro = 1 << 3,
            CalcExpression = 1 << 4,
            BuiltIn = 1 << 5,
            /// <summary>
            /// Alias of BuiltIn on the same bit, so testing either one checks the same flag.
            /// </summary>
            Xlnm = 1 << 5,
            PublishToServer = 1 << 15,
            WorkbookParameter = 1 << 16,
            FutureFunction = 1 << 17,

            /// <summary>
            /// Set while the name is being parsed. GetScopedExpression skips scoped matches that
            /// carry this bit unless allowParsing is true.
            /// </summary>
            Parsing = 1u << 31
        }
    }
}
