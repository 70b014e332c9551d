using System.Collections.Generic;
using System.Globalization;

namespace Infragistics.Documents.Excel.CalcEngine
{
    /// <summary>
    /// The operand stack a formula is evaluated on: a function pops its arguments (last first) and
    /// the evaluator pushes its result.
    /// </summary>
    public class ExcelCalcNumberStack
    {
        private readonly List<ExcelCalcValue> values = new List<ExcelCalcValue>();
        private readonly Workbook workbook;
        private readonly CultureInfo culture;

        internal ExcelCalcNumberStack(Workbook workbook, CultureInfo culture)
        {
            this.workbook = workbook;
            this.culture = culture ?? CultureInfo.CurrentCulture;
        }

        /// <summary>A stack for evaluating a formula for the reference: its workbook's culture is used.</summary>
        internal ExcelCalcNumberStack(FormulaUtilities.CalcEngine.RefBase reference, SingleTargetFormula formula)
            : this(reference != null ? reference.Workbook : formula != null ? formula.Workbook : null,
                  reference != null && reference.Workbook != null ? reference.Workbook.CultureResolved : null)
        {
        }

        public CultureInfo Culture { get { return this.culture; } }

        public Workbook Workbook { get { return this.workbook; } }

        public int Count { get { return this.values.Count; } }

        public void Push(ExcelCalcValue value)
        {
            value.Culture = this.culture;
            value.Workbook = this.workbook;
            this.values.Add(value);
        }

        public ExcelCalcValue Pop()
        {
            int last = this.values.Count - 1;
            ExcelCalcValue value = this.values[last];
            this.values.RemoveAt(last);
            return value;
        }

        public ExcelCalcValue Peek()
        {
            return this.values[this.values.Count - 1];
        }
    }
}
