/*
 * An internal workbook that is itself a comparable reference source. It exposes its active sheet,
 * engine and evaluation context, looks up defined names in the scope of a worksheet, and returns
 * further reference sources by index.
 */
using System;

namespace GrapeCity.CalcEngine
{
    interface ICalcWorkbook : IReferenceSource, IComparable
    {
        Expression GetActiveSheetExpression();

        ICalcWorksheet ActiveSheet { get; }
        ICalcWorkbook AssociatedWorkbook { get; }
        FormulaEngine FormulaEngine { get; }
        EvaluationContext EvaluationContext { get; }

        bool TryGetDefinedName(ICalcWorksheet worksheet, string name, out IDefinedName definedName);
        ICalcWorksheet GetReferenceSource(int index);
    }
}
