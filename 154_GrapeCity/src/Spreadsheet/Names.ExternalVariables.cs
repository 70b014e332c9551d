/*
 * Registers, looks up and removes external variables, which are DefinedName-like objects kept in
 * their own ordinal dictionary beside the workbook's defined names. Adding checks the name against
 * defined names and tables. It then parses the formula in a temporary formula-engine context, lets
 * the variable accept or reject the expression, interns it in the calculation engine with a
 * reference count, and binds the variable to the workbook. Removal drops the variable's calc node
 * and precedents, keeps the painting-variable counter in step, and releases the interned
 * expression. The public add methods all funnel into the internal AddExternalVariable overload.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet
{
    partial class Names
    {
        /// <summary>
        /// Keyed ordinally, so names differing only in case are distinct here, unlike the
        /// case-insensitive defined-name dictionary; created on the first successful add.
        /// </summary>
        internal Dictionary<string, ExternalVariable> _externalVariables;
        /// <summary>
        /// Set true on each successful add and false again once a removal leaves the dictionary
        /// empty; read by ContainsExternalVariables.
        /// </summary>
        private protected bool _hasExternalVariable;

        public ExternalVariable AddExternalVariable(string name, string formula)
        {
            return AddExternalVariable<ExternalVariable>(name, formula);
        }

        /// <summary>
        /// A null or empty formula returns null without creating a variable; otherwise a new T is
        /// made with its parameterless constructor and returned only if registration succeeds, so a
        /// failed add also yields null.
        /// </summary>
        public T AddExternalVariable<T>(string name, string formula) where T:ExternalVariable, new()
        {
            var workbook = (Workbook)_workbook;
            if(!string.IsNullOrEmpty(formula))
            {
                var externalVariable = new T();
                if(AddExternalVariable(name, externalVariable, formula, null))
                {
                    return externalVariable;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses formula as if entered at (contextRow, contextColumn) on activeSheet while
        /// definedName is being processed, then auto-corrects and interns it. The engine context
        /// and defined-name processing are closed on both the success and failure paths. A non-null
        /// result already carries one added reference, which the caller owns and releases through
        /// the calculation engine's Remove.
        /// </summary>
        private GrapeCity.CalcEngine.Expression ParseExpressionWithIntern(Worksheet activeSheet, int contextRow, int contextColumn, string formula, 
            DefinedName definedName, bool isA1Reference)
        {
            var workbook = (Workbook)_workbook;
            var formulaEngine = workbook._formulaEngine;
            formulaEngine.EnterContext(activeSheet, contextRow, contextColumn, isA1Reference);
            formulaEngine.StartProcessingDefinedName(definedName);
            if (formulaEngine.Parse(formula, out var formulaExpr, true))
            {
                formulaEngine.StopProcessingDefinedName();
                formulaEngine.ExitContext();

                // Auto-correction runs after the context has been exited, with the active sheet
                // passed as both sheet arguments.
                formulaExpr = definedName.AutoCorrectExpression(activeSheet, activeSheet, formulaEngine, formulaExpr);

                formulaExpr = workbook._workbookSet.CalculationEngine.Intern(formulaExpr);
                formulaExpr.IncreaseRefCount();
                return formulaExpr;
            }

            formulaEngine.StopProcessingDefinedName();
            formulaEngine.ExitContext();
            return null;
        }

        /// <summary>
        /// Uses cell (0,0) of the active sheet as context; a null isA1 falls back to the formula
        /// engine's current reference style.
        /// </summary>
        public bool AddExternalVariable(string name, ExternalVariable externalVariable, string formula, bool? isA1)
        {
            var workbook = (Workbook)_workbook;
            var activeSheet = workbook.ActiveSheet;

            return AddExternalVariable(activeSheet, 0, 0, name, externalVariable, formula,
                isA1 != null? (bool)isA1 : workbook._formulaEngine._isA1Reference);
        }

        /// <summary>
        /// Returns true when the variable is registered here, and also when it is already bound to
        /// this workbook, in which case nothing changes. When formula is blank or just "=", the
        /// caller-supplied expression is used instead of parsing. ignoreVerifying skips the
        /// variable's AcceptExpression check.
        /// </summary>
        internal bool AddExternalVariable(Worksheet contextWorksheet, int contextRow, int contextColumn, string name, ExternalVariable externalVariable, string formula, bool isA1Reference,
            GrapeCity.CalcEngine.Expression expression = null, bool ignoreVerifying = false)
        {
            // A variable that already has a name can only be added under exactly that name
            // (ordinal comparison), e.g. a variable named "Rate" offered as "rate" returns false;
            // so a null name reaches generation only for an unnamed variable.
            var varName = externalVariable.Name;
            if (!string.IsNullOrEmpty(varName))
            {
                if (varName != name)
                {
                    return false;
                }
            }

            if (name == null)
            {
                name = GenerateExternalVariableName(externalVariable);
            }

            var workbook = (Workbook)_workbook;

            // A variable belongs to one workbook only: this reports true if that is this workbook,
            // false otherwise, and registers nothing either way.
            if (externalVariable._workbook != null)
            {
                return (object)externalVariable._workbook == (object)workbook;
            }

            // The name must be syntactically valid, must not be a table name, and must not already
            // be a workbook-level defined name or external variable; GetInternal with a null sheet
            // checks both.
            if (GrapeCity.CalcEngine.FormulaEngine.IsValidName(name, null, isA1Reference) == GrapeCity.CalcEngine.NameErrorCodes.NoError && workbook.GetTable(name) == null && GetInternal(name, null)==null)
            {
                bool useIntern;
                if (!string.IsNullOrWhiteSpace(formula) && formula != "=")
                {
                    expression = ParseExpressionWithIntern(contextWorksheet, contextRow, contextColumn, formula, externalVariable, isA1Reference);
                    if(expression == null)
                    {
                        return false;
                    }

                    useIntern = true;
                }
                else
                {
                    useIntern = false;
                }

                // useIntern records that a parsed expression already holds a reference; a
                // caller-supplied expression gets its interned reference only once accepted, and
                // on rejection only a parsed one is released.
                if(expression != null)
                {
                    if(ignoreVerifying || externalVariable.AcceptExpression(expression, contextRow, contextColumn))
                    {
                        if(!useIntern)
                        {
                            expression = workbook._workbookSet.CalculationEngine.Intern(expression);
                            expression.IncreaseRefCount();
                        }

                        externalVariable.SetData(workbook, expression, name);
                    }
                    else
                    {
                        if (useIntern)
                        {
                            workbook._workbookSet._calcEngine.Remove(expression);
                        }

                        return false;
                    }
                }
                else
                {
                    // With no expression at all the variable is still registered, bound to the
                    // workbook with a null expression.
                    externalVariable.SetData(workbook, null, name);
                }

                if (_externalVariables == null)
                {
                    _externalVariables = new Dictionary<string, ExternalVariable>(128, StringComparer.Ordinal);
                }
                _externalVariables.Add(name, externalVariable);
                // RemoveExternalVariable decrements this counter again, or zeroes it when the last
                // variable goes.
                if(externalVariable.IsPaintingExternalVariable)
                {
                    workbook._workbookSet._calcEngine._paintingExternalVariableCount++;
                }

                _hasExternalVariable = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing if the variable's name is not a key in the dictionary, which must already
        /// exist. Marks the variable visited and changed so an adjust pass counts it as adjusted
        /// without processing it.
        /// </summary>
        internal void RemoveExternalVariable(ExternalVariable externalVariable, bool notifyUI)
        {
            var externalVariables = _externalVariables;
            if (externalVariables.Remove(externalVariable.Name))
            {
                externalVariable._visited = true;
                externalVariable._changedWhenAdjusting = true;

                var calcEngine = _workbook._workbookSet._calcEngine;
                var index = externalVariable._exprRangeIndex;
                // An index of 0 means no calc node was assigned, so only a nonzero index has
                // precedents and a node to drop.
                if (index != 0)
                {
                    calcEngine.RemovePrecedentsPrivate(index);

                    calcEngine._externalVariableCalcNode.Remove(index);
                    externalVariable._exprRangeIndex = 0;
                }

                // Emptying the dictionary resets the painting counter to 0 rather than
                // decrementing it.
                if (externalVariables.Count == 0)
                {
                    _hasExternalVariable = false;
                    calcEngine._paintingExternalVariableCount = 0;
                }
                else if (externalVariable.IsPaintingExternalVariable)
                {
                    calcEngine._paintingExternalVariableCount--;
                }

                var expr = externalVariable._expression;
                if (expr!= null)
                {
                   calcEngine.Remove(expr);
                    externalVariable._expression = null;
                }
            }
        }

        /// <summary>
        /// Builds a new expression wrapper on every successful lookup; returns null when the name
        /// is unknown or no variable was ever added.
        /// </summary>
        internal GrapeCity.CalcEngine.Expression ResolveExternalVariable(string name)
        {
            if(_externalVariables != null && _externalVariables.TryGetValue(name, out var exVar))
            {
                return new DefinedNameExpression<ExternalVariable>(exVar);
            }

            return null;
        }

        /// <summary>
        /// Produces the prefix followed by the 32 hex digits of a new GUID, e.g. "_gc_" plus 32
        /// characters when the variable supplies no prefix, retrying while GetInternal finds a
        /// workbook-level name or variable with it.
        /// </summary>
        internal string GenerateExternalVariableName(ExternalVariable externalVariable)
        {
            var prefix = externalVariable.AutoGenerateNamePrefix;
            if(string.IsNullOrEmpty(prefix))
            {
                prefix = "_gc_";
            }

            string name;
            do
            {
                name = prefix + Guid.NewGuid().ToString("N");
            } while (GetInternal(name,null)!=null);

            return name;
        }

    }
}
