/*
 * Holds an optional numeric value, its format string and a read-only list of LabelEntry items;
 * DocumentPropertyBag.Numeric refers to one.
 */
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
    internal class NumericValueSet
    {
        public double? Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
        public string Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }
        /// <summary>
        /// Stored by reference like every member here and null until assigned, so readers must
        /// check for null before iterating.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<LabelEntry> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        private double? value;

        private string format;

        private System.Collections.Generic.IReadOnlyList<LabelEntry> items;
    }
}
