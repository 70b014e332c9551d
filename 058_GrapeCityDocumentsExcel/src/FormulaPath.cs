using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Cells together with the formulas that apply to all of them (ReferenceShifter combines the
    /// formula entries of several rules into one provider per overlapping range).
    /// </summary>
    internal class FormulaPath : IRangeValueProvider
    {
        public IntervalList Range { get; set; }

        public List<object> Formulas { get; } = new List<object>();

        public IEnumerable<object> GetFormulas(IWorksheet3 sheet)
        {
            return Formulas;
        }
    }
}
