using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A defined name of a workbook (scoped to the workbook or to one sheet) as seen by the engine.
    /// </summary>
    interface IDefinedName
    {
        string Name { get; }
        string RefersToR1C1 { get; set; }
        Expression Expression { get; }
        /// <summary>
        /// The sheet the name is scoped to, or null for a workbook-level name.
        /// </summary>
        ICalcWorksheet Scope { get; }
        ICalcWorkbook Workbook { get; }

        bool IsReferredTo(IDefinedName definedName);
        bool IsAutoCorrectPreferred();
        bool IsUndefinedName();
        bool IsParsing();
        DefinedNameExpression GetDefinedNameExpression();
        Expression GetScopedExpression(FormulaEngine engine, Expression scope, bool allowParsing);
        Function CreateHighlightDelegateFunction(DelegateExpression expression);
    }
}
