/*
 * Formula services for the engine: evaluating cells and formula text at a row and column,
 * compiling formulas, and formatting values as formula text. It also covers watches, invalidation,
 * and calculated field and item formulas.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // Formula engine interface
    internal interface IFormulaValues
    {
        CalcReferenceBase EvaluateCell(object value, int row, int column, bool flag = false);
        /// <summary>
        /// context defaults to General; EvaluateFormulaWithResolver instead lets the caller pass an
        /// IFormulaResolver.
        /// </summary>
        CalcReferenceBase EvaluateFormula(string formula, int row, int column, FormulaContext3 context = FormulaContext3.General);
        CalcReferenceBase EvaluateFormulaWithResolver(string formula, int row, int column, IFormulaResolver resolver, bool flag = false);
        List<CellReference> GetUnionRanges(string formula);
        /// <summary>
        /// isR1C1 is nullable, which gives a third, unset state; validate defaults to true while
        /// localized defaults to false.
        /// </summary>
        object CompileFormula(string formula, int row, int column, bool? isR1C1 = null, bool localized = false, FormulaContext3 context = FormulaContext3.General, bool validate = true);
        string GetFormattedCellText(object value, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true);
        string GetFormattedObjectText(object value, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false, bool full = false);
        string GetFormattedCellTextById(int id, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false);
        /// <summary>
        /// The ITableBinding returned here is the type RemoveWatch takes back.
        /// </summary>
        ITableBinding CreateWatch(string formula, int row, int column, bool isR1C1, bool localized = false);

        void RemoveWatch(ITableBinding watch);
        void Invalidate();
        void NotifyRectChanged(CellRange4 range);
        void NotifyRangesChanged(IntervalList cells, bool recalc = true);
        /// <summary>
        /// Both take the formula as object, the same type that CompileFormula returns.
        /// </summary>
        bool IsSharedFormula(object formula);
        FormulaContext3 GetFormulaKind(object formula);
        System.Collections.Generic.List<string> GetPivotFieldNames(string formula);
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> GetCalculatedItemFormulas(string formula);
        /// <summary>
        /// parameters maps string keys to the values supplied for this one evaluation.
        /// </summary>
        object EvaluateWithParameters(object formula, System.Collections.Generic.Dictionary<string, object> parameters);
        void ValidateCalculatedFormula(string formula, System.Collections.Generic.List<string> fields);
        /// <summary>
        /// items maps each string key to a list of strings.
        /// </summary>
        void ValidateCalculatedItem(string formula, string field, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> items);
        string ReplaceItemsWithText(string formula, string field);
        string ReplaceItemsWithFields(string formula, string field);
        object ParseCalculatedItem(string formula);
    }
}
