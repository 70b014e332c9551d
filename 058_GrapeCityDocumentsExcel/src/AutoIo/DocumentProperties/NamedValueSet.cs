/*
 * Holds an optional amount, a format string and a read-only list of names, and is referenced from
 * DocumentPropertyBag.Named.
 */
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
    internal class NamedValueSet
    {
        public double? Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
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
        /// The list is stored by reference, not copied, so later changes made through the list
        /// object passed in show through here; it stays null until assigned.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> Names
        {
            get
            {
                return this.names;
            }
            set
            {
                this.names = value;
            }
        }

        private double? amount;

        private string format;

        private System.Collections.Generic.IReadOnlyList<string> names;
    }
}
