/*
 * Pairs an optional label with an optional numeric value and performs no checks.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
    internal class DataPoint
    {
        private string label;
        private double? value;

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public double? Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Here `value` is the setter's implicit parameter, so `this.` is what reaches the
                // field.
                this.value = value;
            }
        }
    }
}
