/*
 * The state a formula is evaluated against: date and compatibility settings, caching, the current
 * context cell and array offsets, an error slot, and entry points that evaluate an expression or a
 * delegate into a result. Values are taken from a pool, either one at a time or by count, and
 * released by count. EnterContext and ExitContext bracket a change of reference source and context
 * cell.
 */
namespace GrapeCity.CalcEngine
{
    public interface IEvaluationContext
    {
        ICalcEngineLanguagePackage LanguagePackage { get; }
        bool ExcelDateTimeCompatible { get; }
        bool Date1904 { get; }
        bool CachingEnabled { get; }

        /// <summary>
        /// Returns the cache for the rectangle from row, column to row2, column2 of the given
        /// source.
        /// </summary>
        RangeCache GetRangeCache(IReferenceSource source, int row, int column, int row2, int column2);

        int ContextRow { get; }
        int ContextColumn { get; }

        int ArrayRowOffset { get; }
        int ArrayColumnOffset { get; }
        int ArrayRowCount { get; }
        int ArrayColumnCount { get; }

        IReferenceSource ReferenceSource { get; }

        IValue AllocValue();
        /// <summary>
        /// Reserves count values at once and returns an int index, which GetValue reads back.
        /// </summary>
        int AllocValue(int count);
        void DeallocValue();
        void DeallocValue(int count);

        IValue GetValue(int index);
        CalcError Error { get; set; }
        WorkbookCompatibility Compatibility { get; }

        void EnterContext(IReferenceSource source, int contextRow, int contextColumn);
        void ExitContext();

        void Evaluate(Expression expression, IValue result);
        void Evaluate(IDelegate @delegate, IValue result);

        int CastToInt(double value);
        long CastToLong(double value);
    }
}
